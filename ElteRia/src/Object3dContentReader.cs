/*
 * Describes a timed 3D model in the scene, and the content reader that builds it from compiled
 * content. The reader fills every serialized property in one fixed sequence. It then loads the
 * model and optional texture through the same content manager, so the instance is ready to draw
 * once read. Each Update rebuilds a world matrix from the time since that instance's first Update.
 * Draw renders every mesh with that matrix and the camera's view and projection.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace ElteRia
{
    public class Object3d
    {
        /// <summary>
        /// Stays -1 until the first Update records the game time, so all animation counts from that
        /// first call rather than from game start, and it never resets.
        /// </summary>
        double startTime = -1;
        string tag;
        Vector3 rotation;
        float scale;
        Vector3 translation;
        Vector3 velocity;
        float startBeat;
        float endBeat;
        string textureAsset;
        string modelAsset;
        Texture2D texture;
        Model model;
        Matrix world;
        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        public Vector3 Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }
        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }
        public Vector3 Translation
        {
            get { return translation; }
            set { translation = value; }
        }
        public Vector3 Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
        public float StartBeat
        {
            get { return startBeat; }
            set { startBeat = value; }
        }
        public float EndBeat
        {
            get { return endBeat; }
            set { endBeat = value; }
        }
        public string TextureAsset
        {
            get { return textureAsset; }
            set { textureAsset = value; }
        }
        public string ModelAsset
        {
            get { return modelAsset; }
            set { modelAsset = value; }
        }
        /// <summary>
        /// Runtime resources are kept out of serialization and are produced by Load from the asset
        /// names instead.
        /// </summary>
        [ContentSerializerIgnore]
        public Texture2D Texture
        {
            get { return texture; }
            set { texture = value; }
        }
        [ContentSerializerIgnore]
        public Model Model
        {
            get { return model; }
            set { model = value; }
        }

        public Object3d()
        {
        }
        /// <summary>
        /// The texture is optional, but the model is loaded on every call, so ModelAsset must name
        /// a model asset.
        /// </summary>
        public void Load(ContentManager content)
        {
            if (TextureAsset != "")
            {
                texture = content.Load<Texture2D>(TextureAsset);
            }
            model = content.Load<Model>(ModelAsset);
        }
        /// <summary>
        /// The foreach casts every mesh effect to BasicEffect, so a model built with any other
        /// effect type throws here. It uses the world matrix from the last Update, and a loaded
        /// texture replaces each effect's texture.
        /// </summary>
        void DrawModel(ref Model m, ref Camera camera)
        {
            foreach (ModelMesh mesh in m.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.EnableDefaultLighting();
                    effect.Projection = camera.Projection;
                    effect.View = camera.View;
                    effect.World = world * mesh.ParentBone.Transform;
                    if (texture != null)
                    {
                        effect.Texture = texture;
                    }
                }
                mesh.Draw();
            }
        }
        public void Update(GameTime gameTime)
        {
            if (startTime == -1)
            {
                startTime = gameTime.TotalGameTime.TotalSeconds;
            }
            double elapsedSeconds = gameTime.TotalGameTime.TotalSeconds - startTime;
            // Rotation is in degrees per second and Velocity in units per second: with Rotation.Y
            // 90 after 2 s the model has turned 180 degrees about Y. With Velocity (1,0,0) after 3
            // s it sits 3 units along X from Translation.
            world = Matrix.CreateScale(Scale) * Matrix.CreateRotationX(MathHelper.ToRadians(rotation.X * (float)elapsedSeconds)) * Matrix.CreateRotationY(MathHelper.ToRadians(rotation.Y * (float)elapsedSeconds)) * Matrix.CreateRotationZ(MathHelper.ToRadians(rotation.Z * (float)elapsedSeconds)) * Matrix.CreateTranslation(translation) * Matrix.CreateTranslation(velocity * (float)elapsedSeconds);
        }
        public void Draw(ref Camera camera, ref GameTime gameTime)
        {
            DrawModel(ref model, ref camera);
        }
    }
    public class Object3dContentReader : ContentTypeReader<Object3d>
    {
        /// <summary>
        /// existingInstance is ignored and a new object is always returned; the reads must match
        /// the writer's exact order and types or every later field is misread.
        /// </summary>
        protected override Object3d Read(ContentReader input, Object3d existingInstance)
        {
            Object3d myObj3d = new Object3d();
            myObj3d.Tag = input.ReadString();
            myObj3d.Rotation = input.ReadVector3();
            myObj3d.Scale = input.ReadSingle();
            myObj3d.Translation = input.ReadVector3();
            myObj3d.Velocity = input.ReadVector3();
            myObj3d.StartBeat = input.ReadSingle();
            myObj3d.EndBeat = input.ReadSingle();
            myObj3d.TextureAsset = input.ReadString();
            myObj3d.ModelAsset = input.ReadString();
            myObj3d.Load(input.ContentManager);
            return myObj3d;
        }
    }
}
