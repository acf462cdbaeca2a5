/*
 * Disposable print channel that writes text or raw bytes, synchronously or asynchronously, with an
 * async flush.
 */
using System;
using System.Threading.Tasks;

namespace Fennetix.Common.Core
{
    public interface IPrintSocket: IDisposable
    {
        void Write(string data);

        void Write(byte[] data);

        Task WriteAsync(string data);

        Task WriteAsync(byte[] data);

        Task FlushSocket();
    }
}
