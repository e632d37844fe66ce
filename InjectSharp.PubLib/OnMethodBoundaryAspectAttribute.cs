using System;

namespace InjectSharp.PubLib
{
    /// <summary>
    /// Subclasses must implement all four hooks, even as empty bodies, since each one is abstract.
    /// </summary>
    public abstract class OnMethodBoundaryAspectAttribute : Attribute
    {
        //
        // Summary:
        //     Executes before the execution of the method to which this aspect
        //     attribute has been applied.
        //
        // Parameters:
        //   args:
        //     Information about method arguments.
        public abstract void OnEntry(MethodExecutionArgs args);
        //
        // Summary:
        //     Executes after the successful completion of the method to which this aspect
        //     attribute has been applied.
        //
        // Parameters:
        //   args:
        //     Information about method arguments and return value.
        public abstract void OnSuccess(MethodExecutionArgs args);
        //
        // Summary:
        //     Executes after the execution of the method to which this aspect
        //     attribute has been applied, even when the method exits with an exception.
        //
        // Parameters:
        //   args:
        //     Information about method arguments.
        public abstract void OnExit(MethodExecutionArgs args);
        //
        // Summary:
        //     Executes in the event of an error, occurring in the method to which this aspect
        //     attribute has been applied.
        //
        // Parameters:
        //   args:
        //     Information about method arguments and exception.
        public abstract void OnException(MethodExecutionArgs args);

        /// <summary>
        /// Nothing in this class reads OrderId; it defaults to zero when unset, so aspects left
        /// unset share the same value.
        /// </summary>
        public int OrderId { get; set; }
    }
}
