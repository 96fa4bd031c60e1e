/*
 * Exposes a comparable version so implementers can be ordered against each other.
 */
using System;

namespace BrariVan.Utility.Common
{
    public interface IVersionable
    {
        IComparable Version { get;}
    }
}
