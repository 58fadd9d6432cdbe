/*
 * Holds three integer positions for a node, and EqualsTo compares two instances by the values of
 * all three rather than by reference.
 */
namespace Business.BusinessModel.Model
{
    public class NodeIndex
    {
        public NodeIndex(int leftIndex, int rightIndex, int subIndex)
        {
            LeftIndex = leftIndex;
            RightIndex = rightIndex;
            // The constructor's third argument, subIndex, is stored in TotalIndex.
            TotalIndex = subIndex;
        }

        public int LeftIndex { get; set; }
        public int RightIndex { get; set; }
        public int TotalIndex { get; set; }

        public bool EqualsTo(NodeIndex nodeIndex)
        {
            return (nodeIndex.TotalIndex == this.TotalIndex
                && nodeIndex.LeftIndex == this.LeftIndex
                && nodeIndex.RightIndex == this.RightIndex);
        }
    }
}
