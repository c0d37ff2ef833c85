// Stand-in for the Microsoft XNA Framework 3.1, not the real one: content loading. Load<T> finds
// RootDirectory/asset.<ext> (asset names use '\'): .fx an Effect, .png/.dds a Texture2D or TextureCube (blank: art
// is missing; a PNG's size is read from its header), .x/.fbx a blank Model, .xml an object read with
// System.Xml.Serialization (XNA's XML content), and .txt the stand-in's plain-text form of a compiled asset: first
// line the full name of the ContentTypeReader to use, then one value per line, read by the ContentReader.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ContentSerializerIgnoreAttribute : Attribute { }

    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
    }

    public class ContentManager
    {
        private static readonly string[] Extensions = { ".txt", ".xml", ".fx", ".png", ".dds", ".x", ".fbx" };
        private Dictionary<string, object> loadedAssets = new Dictionary<string, object>();

        /// <summary>
        /// A null serviceProvider is stored without a check in this stub, unlike XNA, which throws
        /// ArgumentNullException here; in this stub the failure only comes later, as a
        /// NullReferenceException when the Device property is first needed to load an effect,
        /// texture or model.
        /// </summary>
        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, "") { }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            ServiceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public IServiceProvider ServiceProvider { get; private set; }

        public string RootDirectory { get; set; }

        public virtual T Load<T>(string assetName)
        {
            // A null assetName fails here with a NullReferenceException in this stub, unlike XNA,
            // which rejects a null or empty asset name with an ArgumentNullException.
            string name = assetName.Replace('\\', '/');
            object asset;
            if (!loadedAssets.TryGetValue(name, out asset))
            {
                string root = Path.Combine(AppContext.BaseDirectory, RootDirectory);
                string file = Extensions.Select(e => Path.Combine(root, name + e)).FirstOrDefault(File.Exists);
                if (file == null)
                    throw new ContentLoadException("Error loading \"" + assetName + "\". File not found.");
                asset = Read<T>(file, assetName);
                if (asset is GraphicsResource)
                    ((GraphicsResource)asset).Name = assetName;
                loadedAssets[name] = asset;
            }
            if (!(asset is T))
                throw new ContentLoadException("Error loading \"" + assetName + "\". The asset is a " + asset.GetType().Name + ", not a " + typeof(T).Name + ".");
            return (T)asset;
        }

        private object Read<T>(string file, string assetName)
        {
            switch (Path.GetExtension(file))
            {
                case ".txt":
                    string[] lines = File.ReadAllLines(file);
                    Type readerType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(lines[0].Trim())).FirstOrDefault(t => t != null);
                    if (readerType == null || !typeof(ContentTypeReader).IsAssignableFrom(readerType))
                        throw new ContentLoadException("Error loading \"" + assetName + "\". Cannot find ContentTypeReader " + lines[0] + ".");
                    ContentTypeReader reader = (ContentTypeReader)Activator.CreateInstance(readerType);
                    return reader.Read(new ContentReader(this, assetName, lines.Skip(1)), null);
                case ".xml":
                    using (Stream stream = File.OpenRead(file))
                        return new XmlSerializer(typeof(T)).Deserialize(stream);
                case ".fx":
                    return new Effect(Device, File.ReadAllText(file));
                case ".x":
                case ".fbx":
                    return Model.Blank(Device);
                default:
                    if (typeof(T) == typeof(TextureCube))
                        return new TextureCube(Device);
                    byte[] header = File.ReadAllBytes(file);
                    if (header.Length < 24 || header[1] != 'P')
                        return new Texture2D(Device, 1, 1);
                    return new Texture2D(Device, BigEndian(header, 16), BigEndian(header, 20));
            }
        }

        private static int BigEndian(byte[] bytes, int offset)
        {
            return (bytes[offset] << 24) | (bytes[offset + 1] << 16) | (bytes[offset + 2] << 8) | bytes[offset + 3];
        }

        private GraphicsDevice Device
        {
            get
            {
                IGraphicsDeviceService service = (IGraphicsDeviceService)ServiceProvider.GetService(typeof(IGraphicsDeviceService));
                if (service == null)
                    throw new InvalidOperationException("No Graphics Device Service");
                return service.GraphicsDevice;
            }
        }

    }

    public sealed class ContentReader
    {
        private IEnumerator<string> lines;
        private string assetName;

        internal ContentReader(ContentManager contentManager, string assetName, IEnumerable<string> lines)
        {
            ContentManager = contentManager;
            this.assetName = assetName;
            this.lines = lines.GetEnumerator();
        }

        public ContentManager ContentManager { get; private set; }

        public string ReadString()
        {
            if (!lines.MoveNext())
                throw new EndOfStreamException("Unable to read beyond the end of " + assetName + ".");
            return lines.Current;
        }

        public float ReadSingle() { return float.Parse(ReadString(), CultureInfo.InvariantCulture); }

        public Vector2 ReadVector2()
        {
            float[] values = ReadValues(2);
            return new Vector2(values[0], values[1]);
        }

        public Vector3 ReadVector3()
        {
            float[] values = ReadValues(3);
            return new Vector3(values[0], values[1], values[2]);
        }

        private float[] ReadValues(int count)
        {
            string line = ReadString();
            float[] values = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
            if (values.Length != count)
                throw new FormatException("Expected " + count + " values in \"" + line + "\" of " + assetName + ".");
            return values;
        }
    }

    public abstract class ContentTypeReader
    {
        protected internal abstract object Read(ContentReader input, object existingInstance);
    }

    public abstract class ContentTypeReader<T> : ContentTypeReader
    {
        protected internal override object Read(ContentReader input, object existingInstance)
        {
            return Read(input, (T)existingInstance);
        }

        protected abstract T Read(ContentReader input, T existingInstance);
    }
}
