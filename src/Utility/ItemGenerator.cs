namespace GARRETRA.Utility
{
    public static class ItemGenerator
    {
        /// <summary>
        /// Returns a shuffled copy of the items; the given array keeps its order.
        /// </summary>
        public static T[] Shuffle<T>(this T[] items)
        {
            T[] shuffled = (T[])items.Clone();
            for (int i = shuffled.Length - 1; i > 0; i--)
            {
                int j = UnityEngine.Random.Range(0, i + 1);
                T temp = shuffled[i];
                shuffled[i] = shuffled[j];
                shuffled[j] = temp;
            }
            return shuffled;
        }
    }
}
