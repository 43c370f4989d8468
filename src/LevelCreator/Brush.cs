/*
 * Keeps a placed level-editor sprite in step with its BrushData. Position writes through to both
 * the transform and the data. UpdateValues pushes the data's flip, rotation and fake flag onto the
 * SpriteRenderer and transform, so it must run after Data changes for the change to show.
 */
using UnityEngine;

namespace QuavaRa.LevelCreator {
	[RequireComponent (typeof (SpriteRenderer))]
	public class Brush : MonoBehaviour {
		[SerializeField]
		private BrushData _data = new BrushData ();
		private SpriteRenderer _spriteRenderer;

		/// <summary>
		/// The getter rebuilds the vector from the stored x and y, so its z is always 0 even if the
		/// transform's z differs.
		/// </summary>
		public Vector3 Position {
            get { 
                return new Vector3 (_data.Position.x, _data.Position.y); }
			set {
				transform.position = new Vector3 (value.x, value.y, value.z);
				_data.Position = new WorldPosition (value.x, value.y);
			}
		}
		
		public BrushData Data {
			get { return _data; }
			set { _data = value; }
		}

		public void UpdateValues () {
			// Caches the required renderer on first use, so calling this before Awake still works.
			if (_spriteRenderer == null) {
                _spriteRenderer = GetComponent<SpriteRenderer> ();
			}

			if (_data.Flipped.x != _spriteRenderer.flipX) {
				_spriteRenderer.flipX = _data.Flipped.x;
			}

			if (_data.Flipped.y != _spriteRenderer.flipY) {
				_spriteRenderer.flipY = _data.Flipped.y;
			}

			if (_data.RotationZ != transform.rotation.z) {
				transform.rotation = Quaternion.Euler (new Vector3 (0, 0, _data.RotationZ));
			}

			Color color;
			// Fake brushes are tinted half-transparent red; every other brush resets to opaque
			// white, which clears any earlier tint.
			if (_data.IsFake) {
				color = new Color (1, 0, 0, 0.5f);
			} else {
				color = new Color (1, 1, 1, 1);
			}

			_spriteRenderer.color = color;
		}
	}
}
