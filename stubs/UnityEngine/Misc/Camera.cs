// Stand-in for Unity's engine: UnityEngine.Camera. It draws nothing; its screen, viewport and world conversions are computed
// from its transform, field of view or orthographic size, clip planes, viewport rect and the screen (or target texture) size.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private const float nearClipPlane = 0.3f;
        private const float farClipPlane = 1000f;
        private bool hasCustomProjection;
        private Matrix4x4 customProjection;

        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera of an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(camera => camera.CompareTag("MainCamera")); }
        }

        /// <summary>The part of the screen (or of the target texture) that the camera renders to, in pixels.</summary>
        public Rect pixelRect
        {
            get
            {
                float targetWidth = targetTexture != null ? targetTexture.width : Screen.width;
                float targetHeight = targetTexture != null ? targetTexture.height : Screen.height;
                float xMin = Mathf.Clamp01(rect.x) * targetWidth;
                float yMin = Mathf.Clamp01(rect.y) * targetHeight;
                float xMax = Mathf.Clamp01(rect.x + rect.width) * targetWidth;
                float yMax = Mathf.Clamp01(rect.y + rect.height) * targetHeight;
                return new Rect(xMin, yMin, xMax - xMin, yMax - yMin);
            }
        }

        /// <summary>Width over height of the pixel rect.</summary>
        public float aspect
        {
            get
            {
                Rect pixels = pixelRect;
                return pixels.height > 0f ? pixels.width / pixels.height : 1f;
            }
        }

        /// <summary>The OpenGL-style projection of the camera, or the matrix last assigned.</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (hasCustomProjection) return customProjection;
                Matrix4x4 matrix = new Matrix4x4();
                float near = nearClipPlane;
                float far = farClipPlane;
                if (orthographic)
                {
                    matrix.m00 = 1f / (orthographicSize * aspect);
                    matrix.m11 = 1f / orthographicSize;
                    matrix.m22 = -2f / (far - near);
                    matrix.m23 = -(far + near) / (far - near);
                    matrix.m33 = 1f;
                }
                else
                {
                    float cotangent = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
                    matrix.m00 = cotangent / aspect;
                    matrix.m11 = cotangent;
                    matrix.m22 = -(far + near) / (far - near);
                    matrix.m23 = -2f * far * near / (far - near);
                    matrix.m32 = -1f;
                }
                return matrix;
            }
            set
            {
                hasCustomProjection = true;
                customProjection = value;
            }
        }

        /// <summary>World to camera space: the inverse of the camera's placement, with z turned to point backwards (OpenGL style).</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Quaternion inverse = Quaternion.Inverse(transform.rotation);
                Matrix4x4 matrix = Matrix4x4.TRS(-(inverse * transform.position), inverse, Vector3.one);
                matrix.m20 = -matrix.m20;
                matrix.m21 = -matrix.m21;
                matrix.m22 = -matrix.m22;
                matrix.m23 = -matrix.m23;
                return matrix;
            }
        }

        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView;
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            rect = other.rect;
            cullingMask = other.cullingMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            targetTexture = other.targetTexture;
            hasCustomProjection = other.hasCustomProjection;
            customProjection = other.customProjection;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
        }

        /// <summary>Draws nothing; a target texture is cleared to the background colour, as the camera's clear step does.</summary>
        public void Render()
        {
            if (targetTexture != null && clearFlags != CameraClearFlags.Depth && clearFlags != CameraClearFlags.Nothing) targetTexture.Clear(backgroundColor);
        }

        /// <summary>Draws nothing; the cubemap's faces are cleared to the background colour.</summary>
        public bool RenderToCubemap(Cubemap cubemap)
        {
            cubemap.Clear(backgroundColor);
            return true;
        }

        private Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            return new Vector3((position.x - pixels.x) / pixels.width, (position.y - pixels.y) / pixels.height, position.z);
        }

        private Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            return new Vector3(pixels.x + position.x * pixels.width, pixels.y + position.y * pixels.height, position.z);
        }

        /// <summary>The point at viewport (x, y) that lies z units in front of the camera.</summary>
        private Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ViewportToLocal(position.x, position.y, position.z);
        }

        private Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 halfSize = HalfSizeAt(local.z);
            return new Vector3(local.x / halfSize.x * 0.5f + 0.5f, local.y / halfSize.y * 0.5f + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        /// <summary>A ray from the near plane through viewport point (x, y).</summary>
        private Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        private Vector3 ViewportToLocal(float x, float y, float distance)
        {
            Vector2 halfSize = HalfSizeAt(distance);
            return new Vector3((x * 2f - 1f) * halfSize.x, (y * 2f - 1f) * halfSize.y, distance);
        }

        /// <summary>Half the width and height of the view at a distance in front of the camera.</summary>
        private Vector2 HalfSizeAt(float distance)
        {
            float halfHeight = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
            return new Vector2(halfHeight * aspect, halfHeight);
        }
    }
}
