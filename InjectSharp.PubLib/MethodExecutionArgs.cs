/*
 * Holds one call's state (named arguments, instance, method, return value or exception, a free tag
 * and a flow setting) for the boundary aspects' OnEntry, OnSuccess, OnExit and OnException
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace InjectSharp.PubLib
{
    public class MethodExecutionArgs
    
    {
        public Dictionary<String, Object> Arguments { get; set; }
        public Exception Exception { get; set; }
        public MethodBase Method { get; set; }
        public Object ReturnValue { get; set; }

        public Object MethodExecutionTag { get; set; }
        public Object Instance { get; set; }
        /// <summary>
        /// Starts as FlowBehavior.Default, the enum's zero value, until something sets it.
        /// </summary>
        public FlowBehavior FlowBehavior { get; set; }
    }
}
