using System.Linq;
using VeldaTro.Britenix.Portable.Library;
using Xunit;

namespace Tests
{
    // Random order of entries. RandomGroups.GetRandomGroups and SortRandomGroup name MessageBox, which Mono
    // cannot load: the order they put the random ranges in is RandomList's, tested here.
    public class RandomGroupsTests
    {
        [Fact]
        public void SameSeedSameOrderEachEntryOnce()
        {
            int[] order = RandomList.RandomListGet(12345, "R", 10);

            // The same seed and name give the same order. Sorted, the order is 0..9, so each index
            // comes once. At least one seed from 1 to 20 gives another order, and the name changes
            // it too.
            Assert.Equal(order, RandomList.RandomListGet(12345, "R", 10));
            Assert.Equal(Enumerable.Range(0, 10), order.OrderBy(i => i));
            Assert.Contains(Enumerable.Range(1, 20), iSeed => !RandomList.RandomListGet(iSeed, "R", 10).SequenceEqual(order));
            Assert.False(RandomList.RandomListGet(12345, "S", 10).SequenceEqual(order));
        }
    }
}
