using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ElteRia
{
    public class PostContentReader : ContentTypeReader<Post>
    {
        protected override Post Read(ContentReader input, Post existingInstance)
        {
            Post third = new Post();
            third.StartBeat = input.ReadSingle(); //4
            third.EndBeat = input.ReadSingle(); //4
            third.FadeInBeats = input.ReadSingle(); //4
            third.FadeOutBeats = input.ReadSingle(); //4
            
            return third;
        }
    }

    public class PostRadialContentReader : ContentTypeReader<PostRadial>
    {
        protected override PostRadial Read(ContentReader input, PostRadial existingInstance)
        {
            PostRadial second = new PostRadial();
            IGraphicsDeviceService graphicsDeviceManager = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            second.GraphicsDevice = graphicsDeviceManager.GraphicsDevice;
            SoundManager soundManager = (SoundManager)input.ContentManager.ServiceProvider.GetService(typeof(SoundManager));
            
            second.StartBeat = input.ReadSingle(); //4
            second.EndBeat = input.ReadSingle(); //4
            second.FadeInBeats = input.ReadSingle(); //4
            second.FadeOutBeats = input.ReadSingle(); //4
            second.Amount = input.ReadSingle(); //4
            second.BlurStart = input.ReadSingle(); //4
            second.Center = input.ReadVector2(); //8

            second.Load(soundManager.MillisecondPerBeat, second.Amount);
            second.CreateEffect();

            return second;
        }
    }

    public class PostPixelateContentReader : ContentTypeReader<PostPixelate>
    {
        protected override PostPixelate Read(ContentReader input, PostPixelate existingInstance)
        {
            PostPixelate second = new PostPixelate();
            IGraphicsDeviceService graphicsDeviceManager = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            second.GraphicsDevice = graphicsDeviceManager.GraphicsDevice;
            SoundManager soundManager = (SoundManager)input.ContentManager.ServiceProvider.GetService(typeof(SoundManager));
            
            second.StartBeat = input.ReadSingle(); //4
            second.EndBeat = input.ReadSingle(); //4
            second.FadeInBeats = input.ReadSingle(); //4
            second.FadeOutBeats = input.ReadSingle(); //4
            second.EdgeColor = input.ReadVector3(); //12
            second.EdgeWidth = input.ReadSingle(); //4
            second.NumberOfPixels = input.ReadSingle(); //4

            second.Load(soundManager.MillisecondPerBeat, second.NumberOfPixels);
            second.CreateEffect();

            return second;
        }
    }

    public class PostHeatHazeContentReader : ContentTypeReader<PostHeatHaze>
    {
        protected override PostHeatHaze Read(ContentReader input, PostHeatHaze existingInstance)
        {
            PostHeatHaze second = new PostHeatHaze();
            IGraphicsDeviceService graphicsDeviceManager = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            second.GraphicsDevice = graphicsDeviceManager.GraphicsDevice;
            SoundManager soundManager = (SoundManager)input.ContentManager.ServiceProvider.GetService(typeof(SoundManager));
            
            second.StartBeat = input.ReadSingle(); //4
            second.EndBeat = input.ReadSingle(); //4
            second.FadeInBeats = input.ReadSingle(); //4
            second.FadeOutBeats = input.ReadSingle(); //4
            second.BiasY = input.ReadSingle(); //4
            second.TextureAsset = input.ReadString();

            second.Load(soundManager.MillisecondPerBeat, second.BiasY);
            second.CreateEffect(input.ContentManager);

            return second;
        }
    }
}
