// Stand-in for UnityEngine.Camera: the main camera maps screen points to world points one to one
// (an orthographic view with its origin at the screen's bottom left). Nothing is rendered.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private static Camera s_Main;

        public static Camera main
        {
            get
            {
                if (s_Main == null)
                {
                    s_Main = new GameObject("Main Camera").AddComponent<Camera>();
                }
                return s_Main;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return position;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }
}
