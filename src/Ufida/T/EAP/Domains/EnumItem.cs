/*
 * A name and id pair. RefComboBox lists these items and selects one by its Id.
 */
using System;

namespace Ufida.T.EAP.Domains
{
    [Serializable]
    public class EnumItem
    {
        public string Name { get; set; }
        public string Id { get; set; }
    }
}
