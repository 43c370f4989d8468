/*
 * Window that lists worlds on a horizontally snapping scroll view. Open refreshes every WorldItem
 * from GameManager save data and, the first time only, jumps to GameManager's current world page.
 * Page changes play a sound; the handler is subscribed in Start and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace QuavaRa.UI
{
    public class WorldSelect : Window
    {
        [SerializeField]
        private List<WorldItem> _items;
        [SerializeField]
        private HorizontalScrollSnap _horizontalScrollSnap;

        protected override void Start()
        {
            base.Start();

            _horizontalScrollSnap.OnPageChanged += OnScrollRectDidChangedPage;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _horizontalScrollSnap.OnPageChanged -= OnScrollRectDidChangedPage;
        }

        public override void Open()
        {
            base.Open();

            // These carry the previous item's save data into each iteration, so a locked world
            // shows progress through the world before it; for the first item they start at zero.
            int lastUnlockedLevel = 0;
            int totalLevels = 0;
            bool isMainMenu = GameManager.Instance.DefaultMenu == MenuType.MainMenu;
            for (int i = 0; i < _items.Count; i++)
            {
                WorldItem item = _items[i];
                WorldSaveData saveData = GameManager.Instance.SaveData[item.WorldIndex];
                if (saveData.Locked)
                {
                    item.LastUnlockedLevel = lastUnlockedLevel;
                    item.TotalLevels = totalLevels;
                }
                else
                {
                    // From the main menu, WorldScene ends up as the last unlocked world in list
                    // order.
                    if (isMainMenu)
                        GameManager.Instance.WorldScene = item.WorldIndex;
                }
                lastUnlockedLevel = saveData.LastUnlockedLevel;
                totalLevels = saveData.Levels.Count;
                item.GemText = string.Format("{0}/{1}", saveData.CollectedGems, saveData.TotalGems);
                item.DeathText = saveData.Deaths.ToString();
                // Set last, after LastUnlockedLevel and TotalLevels, because the Locked setter
                // reads them.
                item.Locked = saveData.Locked;
            }

            // Because DefaultPage is assigned here, this jump runs only once; later opens keep
            // whichever page was showing.
            if (_horizontalScrollSnap.DefaultPage == -1)
            {
                _horizontalScrollSnap.DefaultPage = GameManager.Instance.WorldIndex;
                _horizontalScrollSnap.ChangeScreen(_horizontalScrollSnap.DefaultPage, false);
            }
        }

        public override void Close()
        {
            base.Close();
        }

        public void OnBackButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<MainMenu>());
        }

        private void OnScrollRectDidChangedPage(int pageIndex)
        {
            AudioManager.Instance.PlaySfx("PageChanged");
        }
    }
}
