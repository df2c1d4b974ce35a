/*
 * Creates buff definitions and keeps each one in buffDefs. The content pack provider copies that
 * list into the game's content when static content loads.
 */
using System.Collections.Generic;
using RoR2;
using UnityEngine;

namespace ValreRex.Modules
{
    public static class Buffs
    {
        internal static List<BuffDef> buffDefs = new List<BuffDef>();

        /// <summary>
        /// Copies every flag onto a fresh BuffDef with no elite link. Buffs added after static
        /// content has loaded never reach the pack.
        /// </summary>
        internal static BuffDef AddNewBuff(string buffName, Sprite buffIcon, Color buffColor, bool canStack, bool isDebuff, bool isCooldown, bool isHidden, bool ignoreNectar)
        {
            BuffDef newBuff = ScriptableObject.CreateInstance<BuffDef>();
            newBuff.name = buffName;
            newBuff.buffColor = buffColor;
            newBuff.canStack = canStack;
            newBuff.isDebuff = isDebuff;
            newBuff.eliteDef = null;
            newBuff.iconSprite = buffIcon;
            newBuff.isCooldown = isCooldown;
            newBuff.isHidden = isHidden;
            newBuff.ignoreGrowthNectar = ignoreNectar;

            buffDefs.Add(newBuff);

            return newBuff;
        }

    }
}
