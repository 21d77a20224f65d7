// Stand-in for Unity's OnMouse* messages (engine not available here): the collider under the mouse, seen through the main camera, gets
// OnMouseEnter / OnMouseOver / OnMouseExit, and OnMouseDown / OnMouseDrag / OnMouseUp / OnMouseUpAsButton for the left button.
namespace UnityEngine
{
    internal static class MouseMessages
    {
        private const int k_IgnoreRaycastLayer = 2;

        private static GameObject s_Hovered;
        private static GameObject s_Pressed;

        internal static void Send()
        {
            GameObject hovered = FindHovered();
            if (s_Hovered != hovered)
            {
                if (s_Hovered != null)
                {
                    ScriptMessages.Send(s_Hovered, "OnMouseExit", null);
                }
                s_Hovered = hovered;
                if (hovered != null)
                {
                    ScriptMessages.Send(hovered, "OnMouseEnter", null);
                }
            }
            if (hovered != null)
            {
                ScriptMessages.Send(hovered, "OnMouseOver", null);
            }
            if (Input.GetMouseButtonDown(0) && hovered != null)
            {
                s_Pressed = hovered;
                ScriptMessages.Send(hovered, "OnMouseDown", null);
            }
            if (s_Pressed == null)
            {
                return;
            }
            if (Input.GetMouseButton(0))
            {
                ScriptMessages.Send(s_Pressed, "OnMouseDrag", null);
            }
            else
            {
                GameObject pressed = s_Pressed;
                s_Pressed = null;
                ScriptMessages.Send(pressed, "OnMouseUp", null);
                if (pressed == hovered && pressed != null)
                {
                    ScriptMessages.Send(pressed, "OnMouseUpAsButton", null);
                }
            }
        }

        internal static void Reset()
        {
            s_Hovered = null;
            s_Pressed = null;
        }

        private static GameObject FindHovered()
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return null;
            }
            Vector2 point = camera.ScreenToWorldPoint(Input.mousePosition);
            // Only 2D colliders are tested, at the single world point under the cursor, whereas
            // Unity's mouse messages also reach 3D colliders.
            RaycastHit2D hit = Physics2D.Raycast(point, Vector2.zero, 0f, ~(1 << k_IgnoreRaycastLayer));
            return hit ? hit.collider.gameObject : null;
        }
    }
}
