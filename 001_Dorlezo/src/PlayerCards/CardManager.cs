using System;
using System.Collections.Generic;
using System.Linq;
using Dorlezo.Balance;
using Dorlezo.GameMath;
using Dorlezo.Management;
using Dorlezo.Managers;
using Dorlezo.Util;
using Dorlezo.Util.Tree;

namespace Dorlezo.PlayerCards
{
    /// <summary>
    /// The card tree. A card is bought for NodeCost shards once its parent is bought (the root at
    /// any time), and levelled for its upgrade cost in shards up to its MaxLevel. Rerolling deals
    /// the whole tree anew and shuffling deals the cards below a node anew; the cards dealt again
    /// are locked and their shards given back. The state keeps each node's card in tree order,
    /// the card by its index in the card assets.
    /// </summary>
    public class CardManager : Manager<CardManagerState, IManagerData>
    {
        /// <summary>
        /// Fires on any change of the tree.
        /// </summary>
        public static readonly DockyardEvent TreeChanged = new DockyardEvent();

        private static readonly Random random = new Random();
        private static readonly DynamicValue<int> nodeCost = Registry.GetValue<int>("cards.node-cost");
        private static readonly DynamicValue<int> rerollCost = Registry.GetValue<int>("cards.reroll-cost");
        private static readonly DynamicValue<int> shuffleCost = Registry.GetValue<int>("cards.shuffle-cost");

        public CardTree CardTree { get; private set; }

        public BigInteger NodeCost { get { return (int)nodeCost; } }

        public int RerollCost { get { return rerollCost; } }

        public int ShuffleCost { get { return shuffleCost; } }

        /// <summary>
        /// A saved tree is kept when it was dealt from as many cards.
        /// </summary>
        public void buildTree(ICardData[] cards)
        {
            if (CardTree != null)
                foreach (var node in CardTree.Nodes)
                    node.Value.removeModifier();
            if (State.Cards.Count != cards.Length)
                State.Cards = Deal(cards.Length);
            foreach (var data in State.Cards)
                data.m_data = cards[data.m_id];
            CardTree = new CardTree(State.Cards.Select(c => new Card(c)).ToList());
            TreeChanged.Fire();
        }

        public void rerollTree(ICardData[] cards)
        {
            Refund(CardTree.Nodes, "reroll");
            State.Cards = Deal(cards.Length);
            buildTree(cards);
        }

        /// <summary>
        /// Deals the cards below the node anew over the same nodes.
        /// </summary>
        public void shuffle(CardTree.TreeNode<Card> node)
        {
            var nodes = CardTree.Nodes;
            var branch = nodes.Where(n => IsBelow(n, node)).ToList();
            Refund(branch, "shuffle");
            var cards = branch.Select(n => n.Value).OrderBy(c => random.Next()).ToList();
            for (int i = 0; i < branch.Count; i++)
                branch[i].Value = cards[i];
            State.Cards = nodes.Select(n => n.Value.Data).ToList();
            TreeChanged.Fire();
        }

        public bool buyNode(CardTree.TreeNode<Card> node)
        {
            var card = node.Value;
            if (card.Status == CardStatus.BOUGHT || (node.HasParent && node.Parent.Value.Status != CardStatus.BOUGHT)
                || !Bank.Instance.canAffordAlternate(NodeCost))
                return false;
            Bank.Instance.consumeAlternate(NodeCost, "card tree", card.ID);
            card.setStatus(CardStatus.BOUGHT);
            card.Data.m_investment = NodeCost;
            // A bought card starts at level 1, which applies its modifiers.
            card.increaseLevel();
            TreeChanged.Fire();
            return true;
        }

        public bool levelNode(CardTree.TreeNode<Card> node)
        {
            var card = node.Value;
            BigInteger cost;
            if (card.Status != CardStatus.BOUGHT || !getUpgradeCost(node, out cost) || !Bank.Instance.canAffordAlternate(cost))
                return false;
            Bank.Instance.consumeAlternate(cost, "card tree", card.ID);
            card.increaseLevel(true);
            TreeChanged.Fire();
            return true;
        }

        /// <summary>
        /// False at max level.
        /// </summary>
        public bool getUpgradeCost(CardTree.TreeNode<Card> node, out BigInteger cost)
        {
            cost = node.Value.getUpgradeCost();
            return !node.Value.IsMaxLevel;
        }

        public int GetPurchasedCount()
        {
            return CardTree == null ? 0 : CardTree.Nodes.Count(n => n.Value.Status == CardStatus.BOUGHT);
        }

        private static bool IsBelow(CardTree.TreeNode<Card> node, CardTree.TreeNode<Card> ancestor)
        {
            for (var n = node.Parent; n != null; n = n.Parent)
                if (n == ancestor)
                    return true;
            return false;
        }

        /// <summary>
        /// Locks the cards and gives back every shard spent on them.
        /// </summary>
        private static void Refund(IEnumerable<CardTree.TreeNode<Card>> nodes, string itemID)
        {
            BigInteger shards = 0;
            foreach (var card in nodes.Select(n => n.Value).Where(c => c.Status == CardStatus.BOUGHT))
            {
                shards += card.getUpgradeValue();
                card.setStatus(CardStatus.LOCKED);
            }
            if (shards > 0)
                Bank.Instance.addAlternate(shards, "card tree", itemID);
        }

        private static List<CardData> Deal(int count)
        {
            return Enumerable.Range(0, count).OrderBy(i => random.Next()).Select(i => new CardData { m_id = i }).ToList();
        }

        internal override string Key { get { return "Cards"; } }
    }

    public class CardManagerState : ManagerState
    {
        public List<CardData> Cards { get; set; }

        internal override void InitialSetup()
        {
            Cards = new List<CardData>();
        }
    }
}
