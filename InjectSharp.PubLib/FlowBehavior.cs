namespace InjectSharp.PubLib
{
    // Summary:
    //     Lists all flow behaviors of the invocation of the method instrumented with an
    //     aspect after the execution of a method.
    public enum FlowBehavior
    {
        //
        // Summary:
        //     The method was successful and execution should continue
        //     normally.
        Default = 0,
        //
        // Summary:
        //     The method returned normally.
        Return = 3,
        //
        // Summary:
        //     The method has not completed. Execution should continue.
        Continue = 1,
        /// <summary>
        /// RethrowException and ThrowException are separate members, and their numeric values are
        /// fixed explicitly.
        /// </summary>
        RethrowException = 2,
        /// <summary>
        /// Values are explicit and not in declaration order, so any stored or compared number keeps
        /// its meaning if members are reordered.
        /// </summary>
        ThrowException = 4,
    }
}
