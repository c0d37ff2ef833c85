/*
 * Keeps a free-flying camera's position and its right, up and look vectors, moves and turns them
 * from keyboard or gamepad input scaled by frame time, and turns them into view and
 * view-projection matrices. Callers set the lens with SetLens, change the vectors through the
 * move, turn, LookAt or Place methods, then call BuildView, which squares the vectors up again
 * before it builds the view. ViewProj only catches up with moves or a new lens at the next
 * BuildView call. ActiveCamera holds whichever camera last called BuildView(true), and
 * ReflectionCamera and ReflectionView give a view mirrored about a horizontal water plane.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ElteRia
{
    public sealed class Camera
    {
        /// <summary>
        /// Shared by every camera; the class only stores and returns it through the static Viewport
        /// property.
        /// </summary>
        private static Viewport mViewport;

        private Matrix mView;
        private Matrix mProj;
        /// <summary>
        /// Equals mView * mProj as of the last BuildView; a later SetLens or move leaves it out of
        /// date until BuildView runs again.
        /// </summary>
        private Matrix mViewProj;
        /// <summary>
        /// The four lens fields are written only by SetLens and stay zero until it is called.
        /// </summary>
        private float mFieldOfView;
        private float mAspect;
        private float mNearZ;
        private float mFarZ;

        /// <summary>
        /// Pitch, Yaw, LookAt and Place can leave these vectors unnormalised or not at right
        /// angles; BuildView restores that before building the matrix.
        /// </summary>
        private Vector3 mPosition;
        private Vector3 mRight;
        private Vector3 mUp;
        private Vector3 mLook;

        private float mDeltaX;
        private float mDeltaY;
        public float mLastMouseX;
        public float mLastMouseY;
        private KeyboardState prevKey;
        private GamePadState prevPad;
        /// <summary>
        /// Running sums in radians of every Pitch and Yaw angle; Place and LookAt do not change
        /// them, yet ReflectionView builds its right vector from them.
        /// </summary>
        public float pitchAngle = 0.0f;
        public float yawAngle = 0.0f;
        

        public Matrix View
        {
            get { return mView; }
        }
        public Matrix Projection
        {
            get { return mProj; }
            // Replacing the projection here leaves FOV, Aspect, NearZ and FarZ describing the old
            // lens.
            set { mProj = value; }
        }
        public Matrix ViewProj
        {
            get { return mViewProj; }
        }
        public float FOV
        {
            get { return mFieldOfView; }
        }
        public float Aspect
        {
            get { return mAspect; }
        }
        public float NearZ
        {
            get { return mNearZ; }
        }
        public float FarZ
        {
            get { return mFarZ; }
        }
        public Vector3 Position
        {
            get { return mPosition; }
            set { mPosition = value; }
        }
        public Vector3 Look
        {
            get { return mLook; }
            set { mLook = value; }
        }
        public Vector3 Right
        {
            get { return mRight; }
            set { mRight = value; }
        }
        public Vector3 Up
        {
            get { return mUp; }
            set { mUp = value; }
        }

        public static Camera ActiveCamera
        {
            get { return mActiveCamera; }
        }
        public static Viewport Viewport
        {
            get { return mViewport; }
            set { mViewport = value; }
        }

        /// <summary>
        /// Starts as a default camera, so ActiveCamera is not null before any BuildView(true) call.
        /// </summary>
        private static Camera mActiveCamera = new Camera();

        /// <summary>
        /// Identity matrices and a zero lens until SetLens runs; the axes start as XNA's right, up
        /// and forward (negative Z).
        /// </summary>
        public Camera()
        {
            mView = Matrix.Identity;
            mProj = Matrix.Identity;
            mViewProj = Matrix.Identity;
            mFieldOfView = 0;
            mAspect = 0;
            mNearZ = 0;
            mFarZ = 0;
            mPosition = new Vector3(0, 0, 0);
            mRight = Vector3.Right;
            mUp = Vector3.Up;
            mLook = Vector3.Forward;
            mDeltaX = 0;
            mDeltaY = 0;
            mLastMouseX = 0;
            mLastMouseY = 0;
        }
        /// <summary>
        /// Copies matrices, lens, position and axes only; pitchAngle and yawAngle start at zero in
        /// the copy.
        /// </summary>
        public Camera(Camera camera)
        {
            mView = camera.View;
            mProj = camera.Projection;
            mViewProj = camera.ViewProj;
            mFieldOfView = camera.FOV;
            mAspect = camera.Aspect;
            mNearZ = camera.NearZ;
            mFarZ = camera.FarZ;
            mPosition = camera.Position;
            mRight = camera.Right;
            mUp = camera.Up;
            mLook = camera.Look;
        }

        /// <summary>
        /// fov is the vertical angle in radians; XNA throws if fov is not between 0 and pi, if
        /// either plane distance is not positive, or if nearZ is not less than farZ.
        /// </summary>
        public void SetLens(float fov, float aspect, float nearZ, float farZ)
        {
            mFieldOfView = fov;
            mAspect = aspect;
            mNearZ = nearZ;
            mFarZ = farZ;

            mProj = Matrix.CreatePerspectiveFieldOfView(fov, aspect, nearZ, farZ);
        }

        public void Walk(float units)
        {
            // move along look
            mPosition += mLook * units;
        }

        /// <summary>
        /// Drops the Y of right without renormalising, so with right (0.6, 0.8, 0) and units 10 the
        /// move is (6, 0, 0).
        /// </summary>
        public void Strafe(float units)
        {
            // move on the xz plane
            mPosition += new Vector3(mRight.X, 0, mRight.Z) * units;
        }

        public void Fly(float units)
        {
            // move along up
            mPosition += mUp * units;
        }

        /// <summary>
        /// Turns only up and look about the current right vector; right itself is unchanged.
        /// </summary>
        public void Pitch(float angle)
        {
            // pitch up around the x-axis
            Matrix temp = Matrix.CreateFromAxisAngle(mRight, angle);
            mUp = Vector3.Transform(mUp, temp);
            mLook = Vector3.Transform(mLook, temp);
            pitchAngle += angle;
        }

        /// <summary>
        /// Turns about the world Y axis rather than the local up, so the horizon does not roll; up
        /// is rebuilt from right and look in BuildView.
        /// </summary>
        public void Yaw(float angle)
        {
            // rotate around global y
            Matrix temp = Matrix.CreateRotationY(angle);
            mRight = Vector3.Transform(mRight, temp);
            mLook = Vector3.Transform(mLook, temp);
            yawAngle += angle;
        }

        public void LookAt(Vector3 pos, Vector3 target)
        {
            LookAt(pos, target, mUp);
        }

        /// <summary>
        /// Stores the three values as given, with no normalising; right is left as it is.
        /// </summary>
        public void LookAt(Vector3 pos, Vector3 target, Vector3 up)
        {
            mPosition = pos;
            mLook = target;
            mUp = up;
        }

        /// <summary>
        /// Right comes from look × up: look (0,0,-1) with up (0,1,0) gives right (1,0,0).
        /// </summary>
        public void Place(Vector3 pos, Vector3 look, Vector3 up)
        {
            // Right-Handed Coordinate System!
            Vector3 n = look;
            Vector3 v = up;
            Vector3 u = Vector3.Cross(n, v);

            mPosition = pos;
            mUp = v;
            mLook = n;
            mRight = u;

        }

        /// <summary>
        /// Base speed is 240 units per second, tripled while LeftShift is held; at 1/60 s a frame W
        /// moves 4 units, or 12 with Shift. Each key adds its own move, so opposite keys held
        /// together cancel.
        /// </summary>
        public void UpdateKeyBoard(KeyboardState keyState, GameTime gameTime)
        {
            float speed = 240;
            if (keyState.IsKeyDown(Keys.LeftShift))
                speed *= 3;

            if (keyState.IsKeyDown(Keys.W))
                Walk(speed * (float)gameTime.ElapsedGameTime.TotalSeconds);

            if (keyState.IsKeyDown(Keys.S))
                Walk(-speed * (float)gameTime.ElapsedGameTime.TotalSeconds);

            if (keyState.IsKeyDown(Keys.A))
                Strafe(-speed * (float)gameTime.ElapsedGameTime.TotalSeconds);

            if (keyState.IsKeyDown(Keys.D))
                Strafe(speed * (float)gameTime.ElapsedGameTime.TotalSeconds);

            if (keyState.IsKeyDown(Keys.PageUp))
                Fly(speed * (float)gameTime.ElapsedGameTime.TotalSeconds);

            if (keyState.IsKeyDown(Keys.PageDown))
                Fly(-speed * (float)gameTime.ElapsedGameTime.TotalSeconds);
            prevKey = keyState;
        }

        /// <summary>
        /// Stick deflection from -1 to 1 scales the move; the right stick turns at up to 1 radian
        /// per second. X is negated because a negative turn about Y swings the view to the right.
        /// </summary>
        public void UpdateGamePad(GamePadState padState, GameTime gameTime)
        {
            float speed = 240;
            if (padState.IsButtonDown(Buttons.LeftStick) || padState.IsButtonDown(Buttons.RightStick))
                speed *= 3;

            if (padState.ThumbSticks.Left.X != 0)
            {
                Strafe(speed * padState.ThumbSticks.Left.X * (float)gameTime.ElapsedGameTime.TotalSeconds);
            }

            if (padState.ThumbSticks.Left.Y != 0)
            {
                Walk(speed * padState.ThumbSticks.Left.Y * (float)gameTime.ElapsedGameTime.TotalSeconds);
            }


            if (padState.ThumbSticks.Right.X != 0)
            {
                Yaw(-padState.ThumbSticks.Right.X * (float)gameTime.ElapsedGameTime.TotalSeconds);
            }

            if (padState.ThumbSticks.Right.Y != 0)
            {
                Pitch(padState.ThumbSticks.Right.Y * (float)gameTime.ElapsedGameTime.TotalSeconds);
            }

            if (padState.IsButtonDown(Buttons.LeftShoulder))
                Fly(speed * (float)gameTime.ElapsedGameTime.TotalSeconds);

            if (padState.IsButtonDown(Buttons.RightShoulder))
                Fly(-speed * (float)gameTime.ElapsedGameTime.TotalSeconds);
            prevPad = padState;
        }

        /// <summary>
        /// Keeps look's direction and rebuilds the other two: up = right × look, then right = look
        /// × up. Look must not be parallel to right, or up is a zero vector when it is normalised.
        /// </summary>
        public void BuildView(bool SetActiveCamera)
        {
            mLook.Normalize();
            mUp = Vector3.Cross(mRight, mLook);
            mUp.Normalize();
            mRight = Vector3.Cross(mLook, mUp);
            mRight.Normalize();

            mView = Matrix.CreateLookAt(mPosition, mPosition + mLook, mUp);

            // XNA uses row vectors, so the view comes first and the projection second.
            mViewProj = mView * mProj;

            if (SetActiveCamera) mActiveCamera = this;
        }

        /// <summary>
        /// Mirrors the height about the water: a camera at Y 30 over water at 10 ends up at Y -10.
        /// Look's Y is negated with a 0.1 offset; BuildView(false) leaves ActiveCamera unchanged.
        /// </summary>
        public Camera ReflectionCamera(float WaterHeight)
        {

            Camera reflectionCamera = new Camera(this);
            reflectionCamera.Position = new Vector3(mPosition.X, -mPosition.Y + WaterHeight*2, mPosition.Z);
            reflectionCamera.LookAt(reflectionCamera.Position, new Vector3(reflectionCamera.Look.X, -reflectionCamera.Look.Y + 0.1f, reflectionCamera.Look.Z));
            reflectionCamera.BuildView(false);

       
            return reflectionCamera;
        }

        /// <summary>
        /// Returns a mirrored view matrix without changing this camera; the position and the point
        /// one look-length ahead both have their Y reflected as 2h - y.
        /// </summary>
        public Matrix ReflectionView(float WaterHeight)
        {
            Vector3 camPosition = mPosition;
            
            camPosition.Y = -mPosition.Y + WaterHeight*2;
            
            Vector3 camTarget = mPosition + mLook;
           
            camTarget.Y = -camTarget.Y + WaterHeight * 2;

            // Rebuilds the camera's right vector from the summed angles; this matches mRight only
            // if the camera turned solely through Pitch and Yaw from its default axes.
            Matrix camRotation = Matrix.CreateRotationX(-pitchAngle) * Matrix.CreateRotationY(yawAngle);
            Vector3 cameraOriginalRightDirection = new Vector3(1, 0, 0);
            Vector3 cameraRight = Vector3.Transform(cameraOriginalRightDirection, camRotation);

            Vector3 reflectionUpDirection = Vector3.Cross(cameraRight, (camTarget - camPosition));

            return Matrix.CreateLookAt(camPosition, camTarget, reflectionUpDirection);
        }
    }
}
