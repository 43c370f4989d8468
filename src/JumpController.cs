using UnityEngine;

namespace QuavaRa
{
    public class JumpController : IInputController
    {
        public void Update(Controller2D controller)
        {
            #if ((UNITY_IOS || UNITY_ANDROID) && !UNITY_EDITOR)
            if(Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);
                if(touch.phase == TouchPhase.Began && controller.IsGrounded && !UIRaycaster.IsPointerOverUIObject())
                    controller.Jump();
            }
            #else
            if(Input.GetMouseButtonDown(0))
            {
                if(controller.IsGrounded && !UIRaycaster.IsPointerOverUIObject())
                    controller.Jump();
            }
            #endif
        }
    }
}
