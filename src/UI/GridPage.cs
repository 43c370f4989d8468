using System.Collections.Generic;
using UnityEngine;

namespace QuavaRa.UI
{
    /// <summary>
    /// One page of the level picker, its items in level order.
    /// </summary>
    public class GridPage : MonoBehaviour
    {
        [SerializeField]
        private List<GridItem> _items;

        public List<GridItem> Items
        {
            get { return _items; }
        }
    }
}
