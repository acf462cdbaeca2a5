/*
 * Helpers that run an action directly when the caller is already on the target synchronization
 * context or ISynchronizeInvoke thread, and marshal the action there otherwise.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Fennetix.Common.Core.Extensions
{
    public static class ThreadingExtensions
    {
        public static bool InvokeRequired(this SynchronizationContext context)
        {
            // Compares by reference: true whenever the calling thread's current context is a
            // different object, including when the thread has no context.
            return SynchronizationContext.Current != context;
        }

        public static bool InvokeRequired(this ISynchronizeInvoke context)
        {
            return context != null && context.InvokeRequired;
        }

        public static void InvokeIfRequired(this SynchronizationContext context, Action action)
        {
            if (SynchronizationContext.Current == context)
            {
                action.Invoke();
            }
            else
            {
                // Post is asynchronous: the method returns before the action runs, and the
                // action's exceptions do not reach this caller.
                context.Post(s => action.Invoke(), null);
            }
        }

        public static void InvokeIfRequired(this SynchronizationContext context, SendOrPostCallback action, object state)
        {
            if (SynchronizationContext.Current == context)
            {
                // We're already running on the correct context,
                // and can safely execute the code
                action.Invoke(state);
            }
            else
            {
                context.Post(action, state);
            } 
        }

        public static void InvokeIfRequired(this ISynchronizeInvoke context, Action action)
        {
            // Unlike the InvokeRequired extension above, a null context throws here; Invoke blocks
            // until the action completes.
            if (context.InvokeRequired)
            {
                context.Invoke(action, null);
            }
            else
            {
                action.Invoke();
            }
        }
    }
}
