/*
 * Enums for story events and NPCs, plus a serializable struct that pairs an NPC with its sprite.
 */
using UnityEngine;

namespace Construction
{
    public enum StoryEvent
    {
        ShowStartScreen,
        StoryDialogEnd,
        ContractPopupOpened,
        ContractsOpened,
        ShopOpened,
        AppStart
    }
    
    public enum StoryNpc
    {
        First,
        Second
    }
    
    [System.Serializable]
    public struct StoryNpcInfo
    {
        /// <summary>
        /// This field defaults to First, whose implicit value is zero.
        /// </summary>
        public StoryNpc npc;
        public Sprite image;
    }
}
