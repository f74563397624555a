// Stand-in for UnityEngine.Camera (Unity engine, not available here): a perspective camera that
// projects from its transform onto the Screen; nothing is rendered.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField]
        float m_FieldOfView = 60f;

        public float fieldOfView
        {
            get { return m_FieldOfView; }
            set { m_FieldOfView = value; }
        }

        public float aspect
        {
            get { return (float)Screen.width / Screen.height; }
        }

        float TanHalfFov
        {
            get { return (float)System.Math.Tan(m_FieldOfView * System.Math.PI / 360.0); }
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (pos.x / Screen.width * 2f - 1f) * TanHalfFov * aspect;
            float y = (pos.y / Screen.height * 2f - 1f) * TanHalfFov;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1f));
        }

        // x and y from 0 to 1 across the view, z the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = transform.InverseTransformPoint(position);
            return new Vector3(
                (local.x / (local.z * TanHalfFov * aspect) + 1f) / 2f,
                (local.y / (local.z * TanHalfFov) + 1f) / 2f,
                local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}
