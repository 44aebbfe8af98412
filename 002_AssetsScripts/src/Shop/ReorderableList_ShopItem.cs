/*
 * Concrete serializable list of shop item definitions, so the list can be a serialized field such
 * as in Shop.
 */
using System;
using NordeVex.InAppPurchase;
using static NordeVex.Promotions.Promotions;
using UnityEngine;
using Assets.Scripts.Utilities;

namespace Assets.Scripts.Shop
{
    [Serializable]
    public class ReorderableList_ShopItem : ReorderableList<ShopItemDefinition>
    { }
}
