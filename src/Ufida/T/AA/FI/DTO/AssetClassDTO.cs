/*
 * Data holders for an asset class and the property and card style it refers to; asset classes
 * compare by ID, properties sort by code.
 */
using System;

namespace Ufida.T.AA.FI.DTO
{
    /// <summary>
    /// An asset class; two DTOs of the same class are equal.
    /// </summary>
    public class AssetClassDTO
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string ImageFile { get; set; }
        public AssetPropDTO AssetProp { get; set; }
        public CardStyleDTO CardStyle { get; set; }

        /// <summary>
        /// Code, name and the nested objects play no part, so two instances with ID 5 are equal
        /// even if their names differ.
        /// </summary>
        public override bool Equals(object obj)
        {
            AssetClassDTO other = obj as AssetClassDTO;
            return other != null && other.ID == ID;
        }

        /// <summary>
        /// The ID itself is the hash, matching Equals: ID 7 hashes to 7.
        /// </summary>
        public override int GetHashCode()
        {
            return ID;
        }
    }

    /// <summary>
    /// An asset property, ordered by its code.
    /// </summary>
    public class AssetPropDTO : IComparable
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// Ordinal comparison, so "B" sorts before "a"; a null Code sorts first, and a
        /// non-AssetPropDTO argument throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return string.CompareOrdinal(Code, ((AssetPropDTO)obj).Code);
        }
    }

    public class CardStyleDTO
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
