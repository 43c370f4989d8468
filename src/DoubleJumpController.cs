using UnityEngine;

namespace QuavaRa
{
    public class DoubleJumpController : IInputController
    {
        private bool _doubleJumped;

        public void Update(Controller2D controller)
        {
            #if ((UNITY_IOS || UNITY_ANDROID) && !UNITY_EDITOR)
            if(Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if(touch.phase == TouchPhase.Began && !UIRaycaster.IsPointerOverUIObject())
                {
                    if(controller.IsGrounded)
                    {
                        _doubleJumped = false;
                        controller.Jump();
                    }
                    else if(!_doubleJumped)
                    {
                        _doubleJumped = true;
                        controller.DoubleJump();
                    }
                }
            }
            #else
            if(Input.GetMouseButtonDown(0) && !UIRaycaster.IsPointerOverUIObject())
            {
                if(controller.IsGrounded)
                {
                    _doubleJumped = false;
                    controller.Jump();
                }
                else if(!_doubleJumped)
                {
                    _doubleJumped = true;
                    controller.DoubleJump();
                }
            }
            #endif
        }
    }
}
