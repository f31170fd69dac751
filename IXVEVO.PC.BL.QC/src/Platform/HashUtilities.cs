namespace IXVEVO.PC.Platform.Common
{
    /// <summary>
    /// Combines the hash codes of several values into one, in order (null counts as 0).
    /// </summary>
    public static class HashUtilities
    {
        public static int CombineHashCodes(params object[] values)
        {
            unchecked
            {
                int hash = 17;
                foreach (object value in values)
                {
                    hash = hash * 31 + (value == null ? 0 : value.GetHashCode());
                }
                return hash;
            }
        }
    }
}
