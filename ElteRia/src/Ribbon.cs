/*
 * Moves a head point in a straight line and reflects each axis of its direction when it leaves a
 * cube of half-size bounds. The recorded point is offset onto a circle of the given radius around
 * the travel line. Each Update pushes one point onto the front of the trail and trims it to
 * length, so the trail is a per-frame history. Draw renders the cube model at each point,
 * shrinking the cubes toward the tail and blending their colour toward a flash colour that fades
 * over the flash duration. Load must run before Draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ElteRia
{
    /// <summary>
    /// A snake: a trail of cubes behind a moving head. The head travels along its direction at its speed,
    /// bounces back inside the bounds, and circles that line at its radius, turning turnSpeed degrees a second.
    /// </summary>
    public class Ribbon
    {
        int length;
        Color color;
        Color headColor;
        Vector3 position;
        float speed;
        float bounds;
        float radius;
        float turnSpeed;
        Vector3 cubeSize;
        Vector3 direction;

        List<Vector3> trail = new List<Vector3>();
        Model cube;
        /// <summary>
        /// time accumulates seconds and drives the circling angle. now holds absolute milliseconds,
        /// compared with flashStart in Draw.
        /// </summary>
        double time;
        double now;

        Color flashColor;
        double flashStart;
        double flashDuration;

        GraphicsDevice graphicsDevice;
        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
            set { graphicsDevice = value; }
        }

        ContentManager content;
        public ContentManager Content
        {
            get { return content; }
            set { content = value; }
        }

        float startBeat = 0;
        public float StartBeat
        {
            get { return startBeat; }
            set { startBeat = value; }
        }

        float endBeat = float.MaxValue;
        public float EndBeat
        {
            get { return endBeat; }
            set { endBeat = value; }
        }

        public Ribbon(int Length, Color Color, Color HeadColor, Vector3 Position, float Speed, float Bounds, float Radius, float TurnSpeed, Vector3 CubeSize, Vector3 Direction)
        {
            length = Length;
            color = Color;
            headColor = HeadColor;
            position = Position;
            speed = Speed;
            bounds = Bounds;
            radius = Radius;
            turnSpeed = TurnSpeed;
            cubeSize = CubeSize;
            direction = Vector3.Normalize(Direction);
        }

        public void Load(ContentManager Content)
        {
            cube = Content.Load<Model>(@"Models\Ribbon\cube");
        }

        public void Update(ref GameTime gameTime)
        {
            float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
            time += elapsed;
            now = gameTime.TotalGameTime.TotalMilliseconds;

            position += direction * speed * elapsed;
            // An axis flips only while the point is outside the bounds and still heading outward.
            // For example, at X = 151 with direction.X = 0.4 it flips to -0.4. Next frame X is
            // still over 150, but the product is negative, so it does not flip back.
            if (Math.Abs(position.X) > bounds && position.X * direction.X > 0) direction.X = -direction.X;
            if (Math.Abs(position.Y) > bounds && position.Y * direction.Y > 0) direction.Y = -direction.Y;
            if (Math.Abs(position.Z) > bounds && position.Z * direction.Z > 0) direction.Z = -direction.Z;

            // Needs a direction that is never parallel to Vector3.Up, or the cross product has no
            // length to normalise.
            Vector3 side = Vector3.Normalize(Vector3.Cross(direction, Vector3.Up));
            Vector3 up = Vector3.Cross(side, direction);
            // turnSpeed is in degrees per second. At 20 the offset circles once every 18 seconds.
            float angle = MathHelper.ToRadians(turnSpeed) * (float)time;

            // The newest point goes in at index 0, so index 0 is always the head.
            trail.Insert(0, position + (side * (float)Math.Cos(angle) + up * (float)Math.Sin(angle)) * radius);
            // Once the trail exceeds length points, the oldest point, now at index length, is
            // dropped.
            if (trail.Count > length)
                trail.RemoveAt(length);
        }

        /// <summary>
        /// Lights the cubes up in color, fading back over the given beats.
        /// </summary>
        public void Flash(Color color, int beats, float millisecondPerBeat, GameTime gameTime)
        {
            flashColor = color;
            flashStart = gameTime.TotalGameTime.TotalMilliseconds;
            // For example, 2 beats at 500 ms per beat gives a 1000 ms fade.
            flashDuration = beats * millisecondPerBeat;
        }

        public void Draw(ref Matrix world, Matrix projection, Matrix view)
        {
            // The flash weight starts at 1 and falls linearly to 0. 250 ms into a 1000 ms flash
            // gives 0.75. Before any Flash call the duration is 0, so there is no flash. The
            // weight uses the time from the last Update.
            float flash = flashDuration <= 0 ? 0 : MathHelper.Clamp(1 - (float)((now - flashStart) / flashDuration), 0, 1);

            for (int i = 0; i < trail.Count; i++)
            {
                Vector3 diffuse = Vector3.Lerp((i == 0 ? headColor : color).ToVector3(), flashColor.ToVector3(), flash);
                // The head has scale 1. With length 60, the last cube (i = 59) is scaled by about
                // 0.51.
                float scale = 1 - 0.5f * i / length;

                foreach (ModelMesh mesh in cube.Meshes)
                {
                    foreach (BasicEffect effect in mesh.Effects)
                    {
                        // The model's effects are shared by every cube, so all of their settings
                        // are rewritten inside the loop before each mesh.Draw.
                        effect.EnableDefaultLighting();
                        // The transforms apply in this order: bone, per-cube scale, move to the
                        // trail point, then the caller's world.
                        effect.World = mesh.ParentBone.Transform * Matrix.CreateScale(cubeSize * scale) * Matrix.CreateTranslation(trail[i]) * world;
                        effect.View = view;
                        effect.Projection = projection;
                        effect.DiffuseColor = diffuse;
                    }
                    mesh.Draw();
                }
            }
        }
    }
}
