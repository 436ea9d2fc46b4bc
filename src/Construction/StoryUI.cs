/*
 * Shows an npc's picture with a message and keeps a callback; closing hides the dialog first and
 * then runs that callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Construction
{
    /// <summary>
    /// The story dialog: an npc's picture and message; closing it hides it and calls back.
    /// </summary>
    public class StoryUI : Screen
    {
        [SerializeField]
        private Text messageText;

        [SerializeField]
        private Image npcImage;

        [SerializeField]
        private StoryNpcInfo[] npcs;

        private Action onFinish;

        public void Init(StoryNpc npc, string message, Action onFinish)
        {
            this.onFinish = onFinish;
            messageText.text = message;
            // An npc with no entry in npcs leaves the picture from the previous Init in place, and
            // when several entries match, the last one wins.
            foreach (var info in npcs)
            {
                if (info.npc == npc)
                {
                    npcImage.sprite = info.image;
                }
            }
        }

        public void OnCloseClick()
        {
            Hide();
            // Init may be given a null callback, and closing then only hides the dialog.
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }
}
