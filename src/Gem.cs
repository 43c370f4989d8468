using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// A "Gem"-tagged trigger. Picking it up hides it and raises OnPickedUp, fake or not;
    /// Restart shows it again.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class Gem : BasicEntity
    {
        public System.Action OnPickedUp;

        public override void Restart()
        {
            Active = true;
        }

        public override void Interact()
        {
            Active = false;

            if (OnPickedUp != null)
            {
                OnPickedUp();
            }
        }
    }
}
