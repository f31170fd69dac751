/*
 * Wraps a command in a new AsyncActionActivity with a unique GUID-based name, executes it, and
 * keeps no reference to it.
 */
using System;
using IXVEVO.PC.Activation.Activities;

namespace IXVEVO.PC.Activation.Extentions
{
    public static class AsyncCommandRunner
    {
        public static void Execute(Action command)
        {
            AsyncActionActivity activity = new AsyncActionActivity(string.Format("AsyncCommandRunner activity id{0}", Guid.NewGuid()), command);
            activity.Execute();
        }
    }
}
