/*
 * Holds a camera's position, rotation and projection, and caches the view, inverse view and
 * view-projection matrices built from them. A static slot names the active camera, which materials
 * read. The cached matrices change only in Commit, or for the product in
 * SetProjectionPerspectiveFieldOfView, so Commit must follow any change to Position or Rotation.
 */
using GraphiXNA.MathHelpers;
using Microsoft.Xna.Framework;

namespace GraphiXNA.Cameras
{
    public class Camera
    {
        internal static Camera _ActiveCamera;
        internal static bool isFirstCamera;
        public static Camera ActiveCamera { get { return _ActiveCamera; } }

        /// <summary>
        /// Runs before the first instance is built, so the camera created here still sees
        /// isFirstCamera as false and does not call Activate; it is stored as active directly.
        /// Setting the flag afterwards makes the first camera built by user code activate itself.
        /// </summary>
        static Camera()
        {
            _ActiveCamera = new Camera();
            isFirstCamera = true;
        }

        public Vector3 Position;

        internal Rotation _Rotation = new Rotation(0, 0, 0);

        internal Matrix _View = Matrix.Identity;

        internal Matrix _Projection;

        internal Matrix _ViewProjection;

        internal Matrix _ViewInverse = Matrix.Identity;

        internal float NearPlane = 1.0f;

        internal float FarPlane = 800.0f;

        public Camera()
        {
            SetProjectionPerspectiveFieldOfView(MathHelper.PiOver4, 4.0f / 3.0f, 1, 800);
            Commit();

            if (isFirstCamera)
            {
                isFirstCamera = false;
                Activate();
            }
        }

        public void Activate()
        {
            _ActiveCamera = this;
        }

        /// <summary>
        /// The rotation plus Position form the camera's world transform. Inverting it gives the
        /// view matrix, and View times Projection gives ViewProjection in XNA's row-vector order.
        /// </summary>
        public virtual void Commit()
        {
            Matrix.CreateFromQuaternion(ref _Rotation._Quaternion, out _ViewInverse);
            _ViewInverse.Translation = Position;
            Matrix.Invert(ref _ViewInverse, out _View);
            Matrix.Multiply(ref _View, ref _Projection, out _ViewProjection);
        }

        public void SetProjectionPerspectiveFieldOfView(float fieldOfView, float aspectRatio, float zNear, float zFar)
        {
            Matrix.CreatePerspectiveFieldOfView(fieldOfView, aspectRatio, zNear, zFar, out _Projection);
            NearPlane = zNear;
            FarPlane = zFar;
            Matrix.Multiply(ref _View, ref _Projection, out _ViewProjection);
            
        }

        public void CopyTo(Camera camera)
        {
            camera._Rotation._Quaternion = _Rotation._Quaternion;
            camera.Position = Position;
            camera._Projection = _Projection;
            camera.Commit();
        }

        public Rotation Rotation { get { return _Rotation; } }

        public Matrix View { get { return _View; } }

        public Matrix Projection { get { return _Projection; } }

        public Matrix ViewProjection { get { return _ViewProjection; } }

        public Matrix ViewInverse { get { return _ViewInverse; } }

        public bool IsActiveCamera { get { return (this == _ActiveCamera); } }

        public virtual void Update(GameTime gameTime) { }
    }
}
