/*
 * Keeps the list of GUI screens and shows one at a time. showScreen hides the current screen,
 * records it as the previous one and shows the new one, which lets RestoreScreen go back.
 * Separately, float values from GUI controls are routed to delegates registered under a string
 * tag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    /// <summary>
    /// Shows one screen at a time and remembers the one before; hands the GUI's slider and button
    /// values on to the listeners of their tags.
    /// </summary>
    public class GUIController : Singleton<GUIController>
    {
        private List<Screen> screens = new List<Screen>();
        private Screen currentScreen;
        private Screen previousScreen;

        /// <summary>
        /// One multicast delegate per tag.
        /// </summary>
        private Dictionary<string, Action<float>> listeners = new Dictionary<string, Action<float>>();

        private void Awake()
        {
            // The screens are children, found even while hidden.
            screens.AddRange(GetComponentsInChildren<Screen>(true));
        }

        public void AddScreen(Screen screen)
        {
            if (!screens.Contains(screen))
            {
                screens.Add(screen);
            }
        }

        public void RemoveScreen(Screen screen)
        {
            screens.Remove(screen);
        }

        public Screen FindScreen<T>()
        {
            // Returns the first matching screen in list order, or null when none is registered.
            return screens.Find(screen => screen is T);
        }

        public T FindScreenWithCast<T>() where T : Screen
        {
            return FindScreen<T>() as T;
        }

        public void showScreen<T>()
        {
            showScreen(FindScreen<T>());
        }

        public void showScreen(Screen screen)
        {
            // Showing the screen that is already current neither hides it nor touches
            // previousScreen: after A, B, B the previous screen is still A.
            if (currentScreen != null && currentScreen != screen)
            {
                currentScreen.Hide();
                previousScreen = currentScreen;
            }

            currentScreen = screen;
            screen.Show();
        }

        public void RestoreScreen()
        {
            // After A then B, this shows A and makes B the previous screen, so a second call goes
            // back to B.
            if (previousScreen != null)
            {
                showScreen(previousScreen);
            }
        }

        public void HideAllScreens()
        {
            foreach (var screen in screens)
            {
                screen.Hide();
            }

            // previousScreen is kept, so RestoreScreen still works after everything is hidden.
            currentScreen = null;
        }

        public void AddEventListener(string tag, Action<float> listener)
        {
            // A missing tag leaves current null, and null plus the listener is just the listener.
            listeners.TryGetValue(tag, out var current);
            listeners[tag] = current + listener;
        }

        public void RemoveEventListener(string tag, Action<float> listener)
        {
            if (listeners.TryGetValue(tag, out var current))
            {
                // Removing the last listener leaves the tag mapped to null, which OnGuiEvent
                // skips.
                listeners[tag] = current - listener;
            }
        }

        /// <summary>
        /// Called by the GUI's sliders (0..1, resting at 0.5) and buttons (1 pressed, 0 released).
        /// </summary>
        public void OnGuiEvent(string tag, float value)
        {
            if (listeners.TryGetValue(tag, out var listener) && listener != null)
            {
                listener(value);
            }
        }
    }
}
