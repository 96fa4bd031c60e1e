namespace BrariVan.Utility.Common
{
    /// <summary>
    /// Defines different DDF field types.
    /// </summary>
    public enum DDFType
    {
        /// <summary>
        /// Zero is the default for an unset field, so an uninitialized value reads as Unknown
        /// rather than a real type.
        /// </summary>
        Unknown = 0,
        DateTime = 1,
        Float = 2,
        Integer = 3,
        Memo = 4,
        String = 5,
    }
}
