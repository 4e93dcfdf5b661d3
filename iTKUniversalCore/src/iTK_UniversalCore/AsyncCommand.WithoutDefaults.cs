/*
 * Adapts parameterless delegates to the object-typed generic async command by wrapping them in
 * lambdas that discard the command parameter.
 */
using System;
using System.Threading.Tasks;
using iTK_UniversalCore.ViewModels;

namespace iTK_UniversalCore
{
    public class AsyncCommand : AsyncCommand<object>
    {
        public AsyncCommand(Func<Task> executeMethod, string commandName, ViewModelBase ownerViewModel, bool allowOffline = false) : base(_ => executeMethod(), commandName, ownerViewModel, allowOffline) 
        {
        }

        /// <summary>
        /// The can-execute lambda likewise ignores its argument, so enablement depends only on what
        /// canExecuteMethod reads.
        /// </summary>
        public AsyncCommand(Func<Task> executeMethod, Func<bool> canExecuteMethod, string commandName, ViewModelBase ownerViewModel, bool allowOffline = false) : base(_ => executeMethod(), _ => canExecuteMethod(), commandName, ownerViewModel, allowOffline)
        {
        }
    }
}
