/*
 * Walks the player through one tutorial phase a tap at a time, pointing a hint first at scene
 * objects and then at UI elements. Open renders the canvas through the follow camera and freezes
 * that camera, precomputes the hint and camera positions, and then shows the first step. Each
 * later tap advances _phaseIndex: scene steps pan the camera, UI steps borrow the target element
 * under this window, and the step after the last restores everything and fires OnCompleted.
 */
using I2.Loc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuavaRa.UI
{
    public class Tutorial : Window
    {
        private const string TUTORIAL_KEY = "Tutorial";
        private const string TAP_TO_KEY = "TapTo";

        [Header("General:")]
        [SerializeField]
        private FollowCamera _camera;
        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private string _sortingLayerName;
        [SerializeField]
        private int _orderInLayer;

        [Header("Elements:")]
        [SerializeField]
        private Hint _hint;
        [SerializeField]
        private BlinkingLabel _tapToLabel;
        [SerializeField]
        private List<TutorialPhase> _phases;

        /// <summary>
        /// Steps 0 to GameObjects.Count-1 are scene objects, the next UiObjects.Count steps are UI
        /// elements, and the index after those is the finish.
        /// </summary>
        private int _phaseIndex = 0;
        private TutorialPhase _phase;
        private RectTransform _rectTransform;
        /// <summary>
        /// Indexed by step: scene-object positions come first, then UI anchored positions, so its
        /// order must match GameObjects followed by UiObjects.
        /// </summary>
        private List<Vector2> _hintPositions;
        private RectTransform _canvasRect;
        private Vector3 _cameraOriginalPosition;
        private List<Vector2> _cameraPositions;
        /// <summary>
        /// Original parent and active state of the UI element borrowed by the current UI step, used
        /// to put it back on the next tap.
        /// </summary>
        private Transform _uiObjectParent;
        private bool _uiObjectWasActive;
        private ControlType _controlType;

        public ControlType ControlType { get { return _controlType; } set { _controlType = value; } }

        public Action OnCompleted;

        public override void Open()
        {
            base.Open();

            _canvas.renderMode = RenderMode.ScreenSpaceCamera;
            _canvas.worldCamera = _camera.Camera;
            _canvas.sortingLayerName = _sortingLayerName;
            _canvas.sortingOrder = _orderInLayer;

            AudioManager.Instance.MuteCharacterSound();

            _cameraOriginalPosition = _camera.transform.position;
            _camera.IsFollowing = false;

            _rectTransform = GetComponent<RectTransform>();
            _canvasRect = _canvas.GetComponent<RectTransform>();

            _phase = _phases[GameSettings.TutorialPhase];

            _hintPositions = new List<Vector2>();
            _cameraPositions = new List<Vector2>();
            // Only phase 0 fills _cameraPositions, yet OnContinueTapped reads that list for every
            // scene-object step.
            if (GameSettings.TutorialPhase == 0)
            {
                Transform gem = FindObjectOfType<Gem>().transform;
                _phases[GameSettings.TutorialPhase].GameObjects.Add(gem);
                Transform obstacle = FindObjectOfType<Obstacle>().transform;
                _phase.GameObjects.Add(obstacle);
                for (int i = 0; i < _phase.GameObjects.Count; i++)
                {
                    Transform t = _phase.GameObjects[i];
                    SpriteRenderer renderer = t.GetComponent<SpriteRenderer>();

                    Vector2 cameraPosition;
                    Vector2 hintPosition;
                    // Pans only when the object's right edge passes the camera center: x 12, width
                    // 2 and center x 8 give camera x 12-8+2=6 and hint x 12-6-2=4.
                    if (t.position.x + renderer.bounds.size.x > _camera.Center.x)
                    {
                        cameraPosition = new Vector2(t.position.x - _camera.Center.x + renderer.bounds.size.x, _cameraOriginalPosition.y);
                        hintPosition = new Vector2(t.position.x - cameraPosition.x - renderer.bounds.size.x, t.position.y);
                    }
                    else
                    {
                        cameraPosition = _cameraOriginalPosition;
                        hintPosition = t.position;
                    }

                    _cameraPositions.Add(cameraPosition);
                    _hintPositions.Add(WorldToCanvas(_canvasRect, hintPosition));
                }

                // The platform is added after the loop, so no pan is computed for it; its hint
                // sits midway between the obstacle and the gem at platform height, and the camera
                // stays at its original position.
                Transform platform = FindObjectOfType<Platform>().transform;
                _phase.GameObjects.Add(platform);
                _hintPositions.Add(WorldToCanvas(_canvasRect, new Vector2((obstacle.position.x + gem.position.x) / 2, platform.position.y)));
                _cameraPositions.Add(_cameraOriginalPosition);
            }

            for (int i = 0; i < _phase.UiObjects.Count; i++)
            {
                _hintPositions.Add(_phase.UiObjects[i].anchoredPosition);
            }

            _tapToLabel.IsBlinking = true;
            _tapToLabel.Text = ScriptLocalization.TapToContinue;

            OnContinueTapped();
        }

        public override void Close()
        {
            base.Close();

            _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        }

        public void OnContinueTapped()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");

            // Scene step: each tap lowers the sorting order by one, moves the camera to the
            // precomputed position at z -10, and shows a hint with no UI target under the key
            // "Tutorial" + control type name + step index.
            if (_phaseIndex < _phase.GameObjects.Count)
            {
                _canvas.sortingOrder--;
                _camera.transform.position = (Vector3)_cameraPositions[_phaseIndex] + Vector3.back * 10f;
                _hint.Prepare(_phase.ArrowDirections[_phaseIndex], _hintPositions[_phaseIndex], TUTORIAL_KEY + _controlType.ToString() + _phaseIndex, null);
            }
            else if (_phaseIndex < _phase.UiObjects.Count + _phase.GameObjects.Count)
            {
                // UI step: restores the sorting order and the camera, returns the previously
                // borrowed element to its parent and active state, then reparents the current
                // element under this window and activates it.
                _canvas.sortingOrder = _orderInLayer;
                _camera.transform.position = _cameraOriginalPosition;

                if (_uiObjectParent != null)
                {
                    // On the first UI step _uiObjectParent is still null, so this restore is
                    // skipped and the index, which would be -1, is never read.
                    RectTransform uiObject = _phase.UiObjects[_phaseIndex - _phase.GameObjects.Count - 1];
                    uiObject.SetParent(_uiObjectParent);
                    uiObject.gameObject.SetActive(_uiObjectWasActive);
                }

                RectTransform currentUiObject = _phase.UiObjects[_phaseIndex - _phase.GameObjects.Count];
                _uiObjectParent = currentUiObject.parent;
                currentUiObject.SetParent(this.transform);
                _uiObjectWasActive = currentUiObject.gameObject.activeSelf;
                currentUiObject.gameObject.SetActive(true);

                _hint.Prepare(_phase.ArrowDirections[_phaseIndex], _hintPositions[_phaseIndex], TUTORIAL_KEY + _controlType.ToString() + _phaseIndex, currentUiObject);
            }
            else if (_phaseIndex == _phase.UiObjects.Count + _phase.GameObjects.Count)
            {
                // Finish: returns the last borrowed element, unmutes character sound, resumes
                // following, hides the hint and shows the control-specific "TapTo" text.
                if (_uiObjectParent != null)
                {
                    RectTransform uiObject = _phase.UiObjects[_phaseIndex - _phase.GameObjects.Count - 1];
                    uiObject.SetParent(_uiObjectParent);
                    uiObject.gameObject.SetActive(_uiObjectWasActive);
                }

                AudioManager.Instance.UnMuteCharacterSound();
                _camera.IsFollowing = true;
                _hint.gameObject.SetActive(false);
                _tapToLabel.IsBlinking = false;
                _tapToLabel.Text = ScriptLocalization.Get(TAP_TO_KEY + _controlType.ToString());
                // Lowers the top offset by the canvas height minus the label height; with a 1920
                // canvas and a 100 label, offsetMax.y drops by 1820.
                _rectTransform.offsetMax = new Vector2(_rectTransform.offsetMax.x, _rectTransform.offsetMax.y - _canvasRect.sizeDelta.y + _tapToLabel.RectTransform.sizeDelta.y);

                if (OnCompleted != null)
                    OnCompleted();
            }

            // Incremented after every tap, including the finish, so a tap after finishing runs
            // no branch.
            _phaseIndex++;
        }

        private Vector2 WorldToCanvas(RectTransform canvasRect, Vector3 worldPosition)
        {
            // Maps the 0..1 viewport range to center-origin canvas units: with a width of 1080,
            // viewport x 0.75 gives 810-540=270.
            Vector3 viewportPosition = Camera.main.WorldToViewportPoint(worldPosition);

            return new Vector2(
                ((viewportPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)),
                ((viewportPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)));
        }
    }

    /// <summary>
    /// Serialized step data; ArrowDirections is indexed by step across both lists, so it needs
    /// GameObjects.Count + UiObjects.Count entries.
    /// </summary>
    [Serializable]
    public class TutorialPhase
    {
        [SerializeField]
        private List<Transform> _gameObjects;
        [SerializeField]
        private List<RectTransform> _uiObjects;
        [SerializeField]
        private List<ArrowDirection> _arrowDirections;

        public List<Transform> GameObjects { get { return _gameObjects; } }
        public List<RectTransform> UiObjects { get { return _uiObjects; } }
        public List<ArrowDirection> ArrowDirections { get { return _arrowDirections; } }
    }
}
