using System;
using System.Data;

namespace Ufida.T.EAP.Data
{
    /// <summary>
    /// A table of rows as services return it.
    /// </summary>
    [Serializable]
    public class UFTable
    {
        public DataTable DataTable { get; set; }
    }

    public enum DTOStatus
    {
        None,
        New,
        Update,
        Delete
    }
}
