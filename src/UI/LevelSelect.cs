/*
 * Fills a paged grid of level buttons from the current world's save data and sends clicks on to
 * level loading. Open walks every page and item and gives each item a global level index of page
 * times 12 plus slot. It copies that level's lock state, death count, gem count and control-type
 * icon into the item. When the default menu is the main menu, the current level becomes the
 * highest-index unlocked level. The scroll snap then moves to that level's page. A click turns the
 * global index back into page and slot to check the lock before loading the world scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace QuavaRa.UI
{
    public class LevelSelect : Window
    {
        //=======================================
        // Constants
        //=======================================

        private const int _maxItemsOnPage = 12;
        
        //=======================================
        // Privates
        //=======================================

        [SerializeField]
        private List<GridPage> _pages;

        /// <summary>
        /// Used for catching page change event.
        /// </summary>
        [SerializeField]
        private HorizontalScrollSnap _horizontalScrollSnap;

        /// <summary>
        /// Indexed by the integer value of a level's ControlType, so it needs one sprite for each
        /// control type value found in save data.
        /// </summary>
        [SerializeField]
        private List<Sprite> _controlTypeIcons;

        //=======================================
        // Unity functions
        //=======================================

        protected override void Start()
        {
            base.Start();
            // Subscribed here and removed again in OnDestroy, so the page-change sound handler
            // does not outlive the window.
            _horizontalScrollSnap.OnPageChanged += OnScrollRectDidChangedPage;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _horizontalScrollSnap.OnPageChanged -= OnScrollRectDidChangedPage;
        }

        //=======================================
        // Functions
        //=======================================

        public override void Open()
        {
            base.Open();

            // Initial state.
            WorldSaveData worldData = GameManager.Instance.SaveData[GameManager.Instance.WorldScene];
            List<LevelSaveData> levelsData = worldData.Levels;

            // True only when the main menu is the default menu. Each unlocked item then overwrites
            // LevelNumber, so the highest-index unlocked level ends up selected.
            bool open = GameManager.Instance.DefaultMenu == MenuType.MainMenu;

            for (int pageIndex = 0; pageIndex < _pages.Count; pageIndex++)
            {
                GridPage page = _pages[pageIndex];
                for (int itemIndex = 0; itemIndex < page.Items.Count; itemIndex++)
                {
                    // Global index is slot plus page times 12, e.g. slot 3 on page 1 gives 15.
                    // This matches save data only if every page before the last holds 12 items.
                    int index = itemIndex + pageIndex * _maxItemsOnPage;
                    GridItem item = page.Items[itemIndex];
                    LevelSaveData levelData = levelsData[index];
                    item.Index = index;
                    item.ControlTypeIcon = _controlTypeIcons[(int)levelData.ControlType];
                    item.IsLocked = levelData.Locked;
                    if (open && !item.IsLocked)
                    {
                        GameManager.Instance.LevelNumber = itemIndex + pageIndex * _maxItemsOnPage;
                    }

                    item.DeathText = levelData.Deaths.ToString();
                    item.GemText = string.Format("{0}/{1}", levelData.CollectedGems, levelData.TotalGems);

                    // Capture value.
                    UnityEngine.Events.UnityAction action = () => { OnLevelSelectButtonClicked(item.Index); };

                    // The listener of an earlier Open is removed, so each item keeps one.
                    item.RemoveAllListeners();
                    item.AddListener(action);
                }
            }

            // Integer division picks the page that holds the current level, e.g. level 15 gives
            // page 1.
            _horizontalScrollSnap.DefaultPage = GameManager.Instance.LevelNumber / _maxItemsOnPage;
            _horizontalScrollSnap.ChangeScreen(_horizontalScrollSnap.DefaultPage, false);
        }

        public override void Close()
        {
            base.Close();
        }

        // Event.

        public void OnBackButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<WorldSelect>());
        }

        // Event.

        public void OnLevelSelectButtonClicked(int index)
        {
            // Inverse of the mapping in Open: index 15 gives page 1, slot 3. The lock is read from
            // the grid item, so it reflects save data as of the last Open.
            int pageIndex = index / _maxItemsOnPage;
            int localIndex = index - pageIndex * _maxItemsOnPage;
            if (!_pages[pageIndex].Items[localIndex].IsLocked)
            {
                AudioManager.Instance.PlaySfx("ButtonClicked");
                // The chosen level is stored in GameManager before the world scene load begins.
                GameManager.Instance.LevelNumber = index;
                GameManager.Instance.LoadSceneAsync(GameManager.Instance.WorldScene);
            }
            else
            {
                AudioManager.Instance.PlaySfx("LockedClicked");
            }
        }

        /// <summary>
        /// Event.
        /// </summary>
        /// <param name="pageIndex"></param>
        private void OnScrollRectDidChangedPage(int pageIndex)
        {
            AudioManager.Instance.PlaySfx("PageChanged");
        }
    }
}
