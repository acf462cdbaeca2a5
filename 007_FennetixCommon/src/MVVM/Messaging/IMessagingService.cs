/*
 * User messaging contract: message boxes in OK, OK/Cancel or Yes/No mode with optional positive
 * and negative callbacks, exception display, timed messages, lists of labelled actions, a loading
 * indicator whose visibility can be read, and a status line.
 */
using System;

namespace Fennetix.Common.MVVM.Messaging
{
    public enum MsgBoxMode
    {
        OK,
        OKCancel,
        YesNo
    }

    public interface IMessagingService
    {
        void ShowMsgBox(string msg, string title = null, MsgBoxMode style = MsgBoxMode.OK, Action positiveAction = null, Action negativeAction = null);

        void ShowMsgException(Exception ex, string msg = null, string title = null);

        void ShowMsg(string msg, int miliseconds = 0);

        void ShowDialogList(params Tuple<string, Action>[] elements);

        void ShowDialogList(string message, string title, params Tuple<string, Action>[] elements);

        bool IsLoadingVisible { get; }

        void ShowLoading(string msg = null);

        void HideLoading();

        void ShowStatus(string message = null);
    }
}
