using System.Collections.Generic;

namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// The active point of Ukkonen's algorithm: a node plus the inclusive symbol range
    /// theString[indexOfFirstCharacter..indexOfLastCharacter] read down from it. An empty range
    /// (first > last) means the suffix ends exactly at originNode.
    /// </summary>
    public class Suffix
    {
        public IList<int> theString;
        public int originNode;
        public int indexOfFirstCharacter;
        public int indexOfLastCharacter;
        readonly Dictionary<long, Edge> edges;

        public Suffix(IList<int> theString, Dictionary<long, Edge> edges, int originNode, int indexOfFirstCharacter, int indexOfLastCharacter)
        {
            this.theString = theString;
            this.edges = edges;
            this.originNode = originNode;
            this.indexOfFirstCharacter = indexOfFirstCharacter;
            this.indexOfLastCharacter = indexOfLastCharacter;
        }

        public bool IsExplicit
        {
            get { return indexOfFirstCharacter > indexOfLastCharacter; }
        }

        // Like Edge.Span: a one-symbol range has Span 0.
        public int Span
        {
            get { return indexOfLastCharacter - indexOfFirstCharacter; }
        }

        public int FirstChar
        {
            get { return theString[indexOfFirstCharacter]; }
        }

        /// <summary>
        /// Walks down whole edges so that originNode is the closest node above the suffix end.
        /// </summary>
        public void Canonize()
        {
            if (IsExplicit)
            {
                return;
            }

            var edge = SuffixTree.Find(this, edges);
            var edgeSpan = edge.Span;
            while (edgeSpan <= Span)
            {
                indexOfFirstCharacter = indexOfFirstCharacter + edgeSpan + 1;
                originNode = edge.endNode;
                if (indexOfFirstCharacter <= indexOfLastCharacter)
                {
                    edge = SuffixTree.Find(this, edges);
                    edgeSpan = edge.Span;
                }
            }
        }
    }
}
