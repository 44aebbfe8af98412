using System.Collections.Generic;
using Dorlezo.PlayerCards;

namespace Dorlezo.Util.Tree
{
    /// <summary>
    /// The card tree, laid out on five columns: the root sits in the middle column 2, its children
    /// start three branches in columns 0, 2 and 4, and each branch goes straight down. Cards fill
    /// the nodes in the order given, row by row.
    /// </summary>
    public class CardTree
    {
        private static readonly int[] BRANCH_COLUMNS = { 0, 2, 4 };

        /// <summary>
        /// A node of the tree; the root has no parent and is row 0.
        /// </summary>
        public class TreeNode<T>
        {
            private readonly List<TreeNode<T>> children = new List<TreeNode<T>>();

            internal TreeNode(T value, TreeNode<T> parent, int column)
            {
                Value = value;
                Parent = parent;
                Column = column;
                Depth = parent == null ? 0 : parent.Depth + 1;
                if (parent != null)
                    parent.children.Add(this);
            }

            public T Value { get; internal set; }

            public TreeNode<T> Parent { get; private set; }

            public bool HasParent { get { return Parent != null; } }

            public int ChildCount { get { return children.Count; } }

            public TreeNode<T> this[int index] { get { return children[index]; } }

            public bool IsLeaf { get { return children.Count == 0; } }

            public int Depth { get; private set; }

            public int Column { get; private set; }
        }

        private readonly List<TreeNode<Card>> nodes = new List<TreeNode<Card>>();

        internal CardTree(IList<Card> cards)
        {
            Root = new TreeNode<Card>(cards[0], null, 2);
            nodes.Add(Root);
            var ends = new List<TreeNode<Card>>();
            for (int i = 1; i < cards.Count; i++)
            {
                // Cards 1-3 start the branches, each later card hangs below the end of its branch.
                int branch = (i - 1) % BRANCH_COLUMNS.Length;
                var parent = i <= BRANCH_COLUMNS.Length ? Root : ends[branch];
                var node = new TreeNode<Card>(cards[i], parent, BRANCH_COLUMNS[branch]);
                if (i <= BRANCH_COLUMNS.Length)
                    ends.Add(node);
                else
                    ends[branch] = node;
                nodes.Add(node);
            }
            Height = nodes[nodes.Count - 1].Depth + 1;
        }

        public TreeNode<Card> Root { get; private set; }

        /// <summary>
        /// The number of rows.
        /// </summary>
        public int Height { get; private set; }

        /// <summary>
        /// Every node in the order the cards were given.
        /// </summary>
        internal IList<TreeNode<Card>> Nodes { get { return nodes; } }
    }
}
