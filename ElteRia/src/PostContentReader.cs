/*
 * Content pipeline readers that rebuild Post objects from compiled asset data. Each reader reads
 * the shared timing floats in a fixed order, then its effect's own fields; that order must match
 * the data as written, and the trailing comments give byte sizes. The effect readers get the
 * graphics device and SoundManager from the ContentManager's services. They then call Load with
 * the tempo and the effect's target value as range, and create the effect last.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ElteRia
{
    public class PostContentReader : ContentTypeReader<Post>
    {
        /// <summary>
        /// A new Post is always built and existingInstance is ignored; only the four timing floats
        /// are read, with no device set and no Load call.
        /// </summary>
        protected override Post Read(ContentReader input, Post existingInstance)
        {
            Post post = new Post();
            post.StartBeat = input.ReadSingle(); //4
            post.EndBeat = input.ReadSingle(); //4
            post.FadeInBeats = input.ReadSingle(); //4
            post.FadeOutBeats = input.ReadSingle(); //4
            
            return post;
        }
    }

    public class PostRadialContentReader : ContentTypeReader<PostRadial>
    {
        protected override PostRadial Read(ContentReader input, PostRadial existingInstance)
        {
            PostRadial post = new PostRadial();
            // GetService returns object, hence the casts; CreateEffect needs the device later.
            IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            post.GraphicsDevice = graphicsDeviceService.GraphicsDevice;
            SoundManager soundManager = (SoundManager)input.ContentManager.ServiceProvider.GetService(typeof(SoundManager));
            
            post.StartBeat = input.ReadSingle(); //4
            post.EndBeat = input.ReadSingle(); //4
            post.FadeInBeats = input.ReadSingle(); //4
            post.FadeOutBeats = input.ReadSingle(); //4
            post.Amount = input.ReadSingle(); //4
            post.BlurStart = input.ReadSingle(); //4
            post.Center = input.ReadVector2(); //8

            // Amount is the fade target, so the blur strength rises from zero to Amount and falls
            // back to zero.
            post.Load(soundManager.MillisecondPerBeat, post.Amount);
            // CreateEffect runs after every field is read because it copies them into the new
            // RadialBlur.
            post.CreateEffect();

            return post;
        }
    }

    public class PostPixelateContentReader : ContentTypeReader<PostPixelate>
    {
        protected override PostPixelate Read(ContentReader input, PostPixelate existingInstance)
        {
            PostPixelate post = new PostPixelate();
            IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            post.GraphicsDevice = graphicsDeviceService.GraphicsDevice;
            SoundManager soundManager = (SoundManager)input.ContentManager.ServiceProvider.GetService(typeof(SoundManager));
            
            post.StartBeat = input.ReadSingle(); //4
            post.EndBeat = input.ReadSingle(); //4
            post.FadeInBeats = input.ReadSingle(); //4
            post.FadeOutBeats = input.ReadSingle(); //4
            post.EdgeColor = input.ReadVector3(); //12
            post.EdgeWidth = input.ReadSingle(); //4
            post.NumberOfPixels = input.ReadSingle(); //4

            // The pixel count is the faded value, moving between zero and NumberOfPixels.
            post.Load(soundManager.MillisecondPerBeat, post.NumberOfPixels);
            post.CreateEffect();

            return post;
        }
    }

    public class PostHeatHazeContentReader : ContentTypeReader<PostHeatHaze>
    {
        protected override PostHeatHaze Read(ContentReader input, PostHeatHaze existingInstance)
        {
            PostHeatHaze post = new PostHeatHaze();
            IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            post.GraphicsDevice = graphicsDeviceService.GraphicsDevice;
            SoundManager soundManager = (SoundManager)input.ContentManager.ServiceProvider.GetService(typeof(SoundManager));
            
            post.StartBeat = input.ReadSingle(); //4
            post.EndBeat = input.ReadSingle(); //4
            post.FadeInBeats = input.ReadSingle(); //4
            post.FadeOutBeats = input.ReadSingle(); //4
            post.BiasY = input.ReadSingle(); //4
            // ReadString reads a length-prefixed string, so no fixed byte size is noted; an empty
            // name means no heat mask is loaded.
            post.TextureAsset = input.ReadString();

            post.Load(soundManager.MillisecondPerBeat, post.BiasY);
            // This variant takes the ContentManager so it can load the mask texture.
            post.CreateEffect(input.ContentManager);

            return post;
        }
    }
}
