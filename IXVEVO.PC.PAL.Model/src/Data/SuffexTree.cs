/*
 * Builds a suffix tree over a list of int symbols and reports how often each root-level label
 * recurs. Values from Edge.stringEnd upward act as separators: an edge stops at the first one, so
 * sequences joined by distinct separators share one tree without an edge spanning two of them.
 * Edges live in a dictionary keyed by start node and first symbol, and suffix links for split
 * nodes live in a second one. Node ids come from the static Node.Count, which every tree shares.
 * The constructor feeds each index to AddPrefix in order, after which SufixStatistics reads the
 * finished tree.
 */
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

namespace IXVEVO.PC.PAL.Model.Data
{
    /// <summary>
    /// The struct is copied by value, so a changed edge only takes effect once stored again with
    /// Insert.
    /// </summary>
    [DebuggerDisplay("Str = {SubString}, fi={indexOfFirstCharacter}")]
    public struct Edge
    {
        /// <summary>
        /// Symbols at or above this value are separators.
        /// </summary>
        public const int stringEnd = 2146483647;
        public int indexOfFirstCharacter;// inclusive index of the start of this element's symbols in theString.
        int indexOfLastCharacter;// inclusive index of the end of this element's symbols in theString.
        /// <summary>
        /// -1 marks the empty edge Find returns when nothing starts with the symbol.
        /// </summary>
        public int startNode;
        public int endNode;
        public IList<int> theString;
        public bool IsLeaf;

        public Edge(IList<int> theString)
        {
            this.theString = theString;
            startNode = -1;
            indexOfFirstCharacter = 0;
            indexOfLastCharacter = 0;
            endNode = 0;
            IsLeaf = true;
        }

        public Edge(IList<int> theString, int indexOfFirstCharacter, int indexOfLastCharacter, int parentNode)
        {
            this.theString = theString;
            this.indexOfFirstCharacter = indexOfFirstCharacter;
            this.indexOfLastCharacter = indexOfLastCharacter;
            startNode = parentNode;
            // Each new edge claims the next id from the shared counter as its end node.
            endNode = Node.Count++;
            // The edge is cut at the first separator in its range. Example: string [7,8,S0,9,S1]
            // with range 0..4 ends at index 2.
            for (var i = indexOfFirstCharacter; i < indexOfLastCharacter; i++)
            {
                if (theString[i] >= stringEnd)
                {
                    this.indexOfLastCharacter = i;
                    break;
                }
            }
            // IsLeaf is read from the symbol at the last index as passed in.
            IsLeaf = theString[indexOfLastCharacter] >= stringEnd;
        }

        public void Copy(Edge edge)
        {
            startNode = edge.startNode;
            endNode = edge.endNode;
            indexOfFirstCharacter = edge.indexOfFirstCharacter;
            indexOfLastCharacter = edge.indexOfLastCharacter;
            theString = edge.theString;
        }

        // length of the substring on this Edge.
        public int Span
        {
            get
            {
                // One less than the number of symbols; SubString takes Span+1.
                return indexOfLastCharacter - indexOfFirstCharacter;
            }
        }

        // the symbols that this edge represents.
        public int[] SubString
        {
            get
            {
                // Take a substring starting at our start index, for the length of our span.
                return theString.Skip(indexOfFirstCharacter).Take(indexOfLastCharacter - indexOfFirstCharacter + 1).ToArray();
            }
        }

        public int CharAt(int i)
        {
            // Past the edge's end this returns 0 instead of reading further.
            if (indexOfFirstCharacter + i > indexOfLastCharacter)
            {
                return 0;
            }
            return theString[indexOfFirstCharacter + i];
        }
    }

    public class Node
    {
        public Node()
        {
            suffixNode = -1;
        }

        public Node(Node node)
        {
            suffixNode = node.suffixNode;
        }

        /// <summary>
        /// Starts at 1 because node 0 is the root.
        /// </summary>
        public static int Count = 1;
        /// <summary>
        /// -1 means no suffix link yet.
        /// </summary>
        public int suffixNode;
    }

    /// <summary>
    /// Suffix tree built with Ukkonen's algorithm.
    /// </summary>
    public class SuffixTree
    {
        readonly Suffix active;
        /// <summary>
        /// Keyed by Hash(start node, first symbol), so a node has at most one child edge per
        /// symbol.
        /// </summary>
        readonly Dictionary<long, Edge> Edges = new Dictionary<long, Edge>();
        /// <summary>
        /// Only nodes made by SplitEdge are stored; they carry the suffix links.
        /// </summary>
        readonly Dictionary<int, Node> Nodes = new Dictionary<int, Node>();
        int level;

        public SuffixTree(IList<int> theString)
        {
            active = new Suffix(theString, Edges, 0, 0, -1);

            for (var i = 0; i <= active.theString.Count - 1; i++)
            {
                AddPrefix(i);
            }
        }

        /// <summary>
        /// Runs one Ukkonen phase: inserts the suffixes that still lack the symbol at currentIndex,
        /// stopping at the first one that already has it.
        /// </summary>
        void AddPrefix(int currentIndex)
        {
            var parentNode = -1;
            var last_parent_node = -1;

            for (; ; )
            {
                parentNode = active.originNode;

                if (active.IsExplicit)
                {
                    var e = Find(active, Edges, active.theString[currentIndex]);

                    // An edge from the origin already starts with this symbol, so the phase ends.
                    if (e.startNode != -1)
                        break;
                }
                else
                {
                    // implicit suffix tree
                    var e = Find(active, Edges);

                    // If the symbol after the matched part equals the new one, nothing is
                    // inserted; otherwise the edge is split and the new node becomes the leaf's
                    // parent.
                    if (active.theString[e.indexOfFirstCharacter + active.Span + 1] == active.theString[currentIndex])
                        break;

                    parentNode = SplitEdge(active, ref e);
                }
                // The leaf runs to the end of the whole string; the Edge constructor cuts it at
                // the first separator.
                var newEdge = new Edge(active.theString, currentIndex, active.theString.Count - 1, parentNode);
                Insert(newEdge);

                // Links the node from the previous step to this step's parent; the root (0) is
                // skipped.
                if (last_parent_node > 0)
                {
                    Nodes[last_parent_node].suffixNode = parentNode;
                }

                last_parent_node = parentNode;

                // From the root the next shorter suffix drops its first symbol; elsewhere a known
                // suffix link is followed.
                if (active.originNode == 0)
                    active.indexOfFirstCharacter++;
                else
                    if (Nodes.ContainsKey(active.originNode))
                        active.originNode = Nodes[active.originNode].suffixNode;

                active.Canonize();
            }

            if (last_parent_node > 0 && Nodes.ContainsKey(last_parent_node))
                Nodes[last_parent_node].suffixNode = parentNode;

            // The phase ends by extending the active range over the new symbol.
            active.indexOfLastCharacter++;
            active.Canonize();
        }

        public static Edge Find(Suffix active, Dictionary<long, Edge> edges, int firstChar)
        {
            var hash = Hash(active.originNode, firstChar);

            // The empty edge is stored under the hash; Insert later overwrites it, and its
            // startNode of -1 keeps it out of SufixStatistics.
            if (!edges.ContainsKey(hash))
                edges.Add(hash, new Edge(active.theString));

            return edges[hash];
        }

        public static Edge Find(Suffix active, Dictionary<long, Edge> edges)
        {
            return Find(active, edges, active.FirstChar);
        }

        void Insert(Edge edge)
        {
            var hash = Hash(edge.startNode, edge.CharAt(0));
            Edges[hash] = edge;
        }

        /// <summary>
        /// Cuts an edge after s.Span+1 symbols: the upper part keeps the start and ends in a new
        /// node, and the lower part is re-keyed under that node by its new first symbol. Example:
        /// indices 10..15 with Span 1 become 10..11 and 12..15.
        /// </summary>
        int SplitEdge(Suffix s, ref Edge edge)
        {
            var hash = Hash(edge.startNode, edge.CharAt(0));
            Edges.Remove(hash);

            var newedge = new Edge(s.theString, edge.indexOfFirstCharacter, edge.indexOfFirstCharacter + s.Span, s.originNode);
            Insert(newedge);

            // The new node's link starts at the origin; AddPrefix may replace it.
            if (!Nodes.ContainsKey(newedge.endNode))
                Nodes[newedge.endNode] = new Node { suffixNode = s.originNode };
            else
                Nodes[newedge.endNode].suffixNode = s.originNode;

            edge.indexOfFirstCharacter = edge.indexOfFirstCharacter + (s.Span + 1);
            edge.startNode = newedge.endNode;
            Insert(edge);

            return newedge.endNode;
        }

        /// <summary>
        /// Example: node 2 and symbol 5 give 8589934597.
        /// </summary>
        static long Hash(int node, int c)
        {
            // Node in the high half, the whole symbol in the low half: page ids and flow
            // separators are full ints.
            return ((long)node << 32) | (uint)c;
        }

        /// <summary>
        /// For each edge leaving the root, reports its symbols with a count: 1 for a leaf edge,
        /// otherwise 1 plus the leaves below. Example: two leaves below give 3. Keys are new
        /// arrays, so they compare by reference.
        /// </summary>
        public Dictionary<int[], int> SufixStatistics()
        {
            var ret = new Dictionary<int[], int>();

            var edges = Edges.Values.Where(a => a.startNode == 0).ToArray();

            foreach (var edge in edges)
            {
                int leafs = 1;
                if (!edge.IsLeaf)
                {
                    leafs = CountLeafs(leafs, edge.endNode);
                }

                ret.Add(edge.SubString, leafs);
            }

            return ret;
        }

        /// <summary>
        /// Each call scans every edge for children of startNode, adding one per leaf child and
        /// recursing into the others with the running total.
        /// </summary>
        int CountLeafs(int leafs, int startNode)
        {
            level++;

            var childEdges = Edges.Values.Where(a => a.startNode == startNode).ToArray();

            foreach (var childEdge in childEdges)
            {
                if (childEdge.IsLeaf)
                    leafs++;
                else
                    leafs = CountLeafs(leafs, childEdge.endNode);
            }

            level--;

            return leafs;
        }

    }
}
