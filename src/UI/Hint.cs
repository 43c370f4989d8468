/*
 * Places a hint beside a point on the canvas, lays out its arrow and title for one of four sides,
 * shows a localized term and bobs the arrow. Prepare does the layout in one pass and then starts
 * AnimateArrow, which loops until the next Prepare stops it. The coroutine handle is kept in a
 * field, so only one animation runs at a time. The animation takes the arrow's current position as
 * its rest point, so it must start after Prepare has set that position.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class Hint : MonoBehaviour
    {

		[SerializeField]
		private RectTransform _arrow;
		[SerializeField]
		private RectTransform _title;
		/// <summary>
		/// Gap between the hint and the point. When a target RectTransform is given, only half of
		/// this gap is used, added to half the target's size.
		/// </summary>
		[SerializeField]
		private float _offset;

		[SerializeField]
		private float _arrowAnimationTime;
		[SerializeField]
		private float _arrowAnimationOffset;

		private Text _titleLabel;
		private RectTransform _rectTransform;
		private Coroutine _arrowAnimation;

		#region Unity methods
		void Awake()
		{
			_rectTransform = GetComponent<RectTransform>();
			_titleLabel = _title.GetComponent<Text>();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Direction names the hint edge that carries the arrow: Top moves the hint's centre below
		/// position, Bottom above it, Left to its right and Right to its left. Example for Top with
		/// hint height 100, target height 60 and offset 20: y drops by 50 + 30 + 10 = 90, so the
		/// hint's upper edge sits 40 below position, 10 clear of a target centred there.
		/// </summary>
		public void Prepare(ArrowDirection direction, Vector2 position, string term, RectTransform uiObject = null)
		{
			// Stops the previous bobbing first, otherwise it would keep moving the arrow away from
			// the rest position set below.
			if (_arrowAnimation != null)
			{
				StopCoroutine(_arrowAnimation);
				_arrowAnimation = null;
			}

			Vector3 arrowRotation;
			Vector2 arrowAnchor, titleAnchor;
			Vector2 arrowPosition, titleSize, titlePosition;

			switch (direction)
			{
				case ArrowDirection.Top:

					position.y -= _rectTransform.sizeDelta.y / 2 + (uiObject == null ? _offset : (uiObject.sizeDelta.y / 2 + _offset / 2));

					arrowRotation = new Vector3(0, 0, 180);
					arrowAnchor = VectorExtension.GetAnchorForPosition(AnchorPosition.UpperMiddle);
					titleAnchor = VectorExtension.GetAnchorForPosition(AnchorPosition.LowerMiddle);

					arrowPosition = new Vector2(0, -_arrow.sizeDelta.y / 2);

					// The title fills what the arrow leaves. A hint 100 high with a 30-high arrow
					// gets a title 70 high, centred 35 above the lower edge.
					titleSize = new Vector2(_rectTransform.sizeDelta.x, _rectTransform.sizeDelta.y - _arrow.sizeDelta.y);
					titlePosition = new Vector2(0, titleSize.y / 2);

					break;
				case ArrowDirection.Bottom:

					position.y += _rectTransform.sizeDelta.y / 2 + (uiObject == null ? _offset : (uiObject.sizeDelta.y / 2 + _offset / 2));

					arrowRotation = new Vector3(0, 0, 0);
					arrowAnchor = VectorExtension.GetAnchorForPosition(AnchorPosition.LowerMiddle);
					titleAnchor = VectorExtension.GetAnchorForPosition(AnchorPosition.UpperMiddle);

					arrowPosition = new Vector2(0, _arrow.sizeDelta.y / 2);

					titleSize = new Vector2(_rectTransform.sizeDelta.x, _rectTransform.sizeDelta.y - _arrow.sizeDelta.y);
					titlePosition = new Vector2(0, -titleSize.y / 2);

					break;
				case ArrowDirection.Left:

					position.x += _rectTransform.sizeDelta.x / 2 + (uiObject == null ? _offset : (uiObject.sizeDelta.x / 2 + _offset / 2));

					arrowRotation = new Vector3(0, 0, -90);
					arrowAnchor = VectorExtension.GetAnchorForPosition(AnchorPosition.MiddleLeft);
					titleAnchor = VectorExtension.GetAnchorForPosition(AnchorPosition.MiddleRight);

					// Left and right use the arrow's height along x because the rotation of ±90
					// degrees turns its height sideways.
					arrowPosition = new Vector2(_arrow.sizeDelta.y / 2, 0);

					titleSize = new Vector2(_rectTransform.sizeDelta.x - _arrow.sizeDelta.y, _rectTransform.sizeDelta.y);
					titlePosition = new Vector2(-titleSize.x / 2, 0);

					break;
				case ArrowDirection.Right:

					position.x -= _rectTransform.sizeDelta.x / 2 + (uiObject == null ? _offset : (uiObject.sizeDelta.x / 2 + _offset / 2));

					arrowRotation = new Vector3(0, 0, 90);
					arrowAnchor = VectorExtension.GetAnchorForPosition(AnchorPosition.MiddleRight);
					titleAnchor = VectorExtension.GetAnchorForPosition(AnchorPosition.MiddleLeft);

					arrowPosition = new Vector2(-_arrow.sizeDelta.y / 2, 0);

					titleSize = new Vector2(_rectTransform.sizeDelta.x - _arrow.sizeDelta.y, _rectTransform.sizeDelta.y);
					titlePosition = new Vector2(titleSize.x / 2, 0);

					break;
				default:

					arrowRotation = Vector3.zero;
					arrowAnchor = Vector2.zero;
					titleAnchor = Vector2.zero;

					arrowPosition = Vector2.zero;
					titleSize = Vector2.zero;
					titlePosition = Vector2.zero;

					break;
			}

			_arrow.rotation = Quaternion.Euler(arrowRotation);
			_arrow.anchorMin = arrowAnchor;
			_arrow.anchorMax = arrowAnchor;
			_arrow.anchoredPosition = arrowPosition;

			_title.anchorMin = titleAnchor;
			_title.anchorMax = titleAnchor;
			_title.sizeDelta = titleSize;
			_title.anchoredPosition = titlePosition;

			_rectTransform.anchoredPosition = position;

			// The term is a localization key looked up through I2 Localization, not display text.
			_titleLabel.text = I2.Loc.ScriptLocalization.Get(term);

			_arrowAnimation = StartCoroutine(AnimateArrow(direction));
		}

		/// <summary>
		/// Moves the arrow along its axis in legs of _arrowAnimationTime. For Top the offset is
		/// down, but the first leg negates it, so the arrow moves up towards the target and then
		/// returns. The loop has no exit, so it ends only when stopped or disabled. It expects a
		/// positive time, since only the inner loop yields.
		/// </summary>
		IEnumerator AnimateArrow(ArrowDirection arrowDirection)
		{
			Vector2 offset;
			switch (arrowDirection)
			{
				case ArrowDirection.Top:
					offset = Vector2.down;
					break;
				case ArrowDirection.Bottom:
					offset = Vector2.up;
					break;
				case ArrowDirection.Left:
					offset = Vector2.right;
					break;
				case ArrowDirection.Right:
					offset = Vector2.left;
					break;
				default:
					offset = Vector2.zero;
					break;
			}

			offset *= _arrowAnimationOffset;

			bool direction = false;

			while (true)
			{
				float currentLerpTime = 0;
				Vector2 startPosition = _arrow.anchoredPosition;
				Vector2 endPosition = startPosition + offset * (direction ? 1 : -1);

				while (currentLerpTime < _arrowAnimationTime)
				{
					currentLerpTime += Time.deltaTime;

					float perc = currentLerpTime / _arrowAnimationTime;
					// Smootherstep, 6t^5 - 15t^4 + 10t^3: t = 0.5 gives 0.5. Vector2.Lerp clamps
					// its t, so an overshoot past 1 on the last frame stays at the end.
					perc = perc * perc * perc * (perc * (6f * perc - 15f) + 10f);

					_arrow.anchoredPosition = Vector2.Lerp(startPosition, endPosition, perc);

					yield return null;
				}

				// Snapping to the exact end stops the legs from drifting, since each new leg
				// starts where the last one stopped.
				_arrow.anchoredPosition = endPosition;
				direction = !direction;
			}
		}
		#endregion
	}
}
