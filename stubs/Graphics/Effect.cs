// Stand-in for the Microsoft XNA Framework 3.1, not the real one: effects. The stand-in's compile step reads an
// effect's .fx source for its declared parameters (with their numeric defaults where the source gives one) and its
// techniques with their passes; it makes no GPU code. A parameter stores what is set and gives it back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// This pool holds nothing, so a parameter declared shared is never shared between effects,
    /// unlike XNA, where effects built with the same pool share their shared parameters.
    /// </summary>
    public class EffectPool { }

    public class Effect : GraphicsResource
    {
        private string source;
        private RenderState savedState;
        internal bool Begun;

        internal Effect(GraphicsDevice graphicsDevice, string source) : base(graphicsDevice)
        {
            this.source = source;
            string code = Regex.Replace(source, @"//[^\n]*|/\*.*?\*/", "", RegexOptions.Singleline);
            var parameters = new List<EffectParameter>();
            var techniques = new List<EffectTechnique>();
            StringBuilder statement = new StringBuilder();
            int depth = 0, blockStart = 0;
            for (int i = 0; i < code.Length; i++)
            {
                char c = code[i];
                if (c != ';' || depth > 0)
                    statement.Append(c);
                if (c == '{' && depth++ == 0)
                    blockStart = i;
                else if (c == '}' && --depth == 0)
                {
                    Match technique = Regex.Match(statement.ToString(), @"^\s*technique\s+(\w+)");
                    if (technique.Success)
                        techniques.Add(new EffectTechnique(this, technique.Groups[1].Value,
                            Regex.Matches(code.Substring(blockStart, i - blockStart), @"\bpass\s+(\w+)").Cast<Match>().Select(m => m.Groups[1].Value)));
                    if (technique.Success || statement.ToString().Contains("("))
                        statement.Clear();
                }
                else if (depth == 0 && c == ';')
                {
                    Match declaration = Regex.Match(statement.ToString(),
                        @"^\s*(?:uniform\s+|shared\s+)?((?:float|half)[1-4]?(?:x[1-4])?|int|bool|matrix|texture\w*|sampler\w*)\s+(\w+)\s*(\[\s*\d+\s*\])?\s*(?::\s*\w+\s*)?(?:<[^>]*>\s*)?(?:=\s*(.*))?$",
                        RegexOptions.Singleline | RegexOptions.IgnoreCase);
                    if (declaration.Success)
                        parameters.Add(new EffectParameter(declaration.Groups[2].Value, declaration.Groups[1].Value.ToLowerInvariant(),
                            declaration.Groups[3].Success, DefaultValue(declaration.Groups[4].Value)));
                    statement.Clear();
                }
            }
            Parameters = new EffectParameterCollection(parameters);
            Techniques = new EffectTechniqueCollection(techniques);
            CurrentTechnique = techniques.Count > 0 ? techniques[0] : null;
        }

        private static object DefaultValue(string text)
        {
            if (text.Contains("sampler_state") || text.Contains("<"))
                return null;
            float[] numbers = Regex.Matches(text, @"-?\d*\.?\d+(?:[eE][-+]?\d+)?").Cast<Match>()
                .Select(m => float.Parse(m.Value, CultureInfo.InvariantCulture)).ToArray();
            switch (numbers.Length)
            {
                case 1: return numbers[0];
                case 2: return new Vector2(numbers[0], numbers[1]);
                case 3: return new Vector3(numbers[0], numbers[1], numbers[2]);
                case 4: return new Vector4(numbers[0], numbers[1], numbers[2], numbers[3]);
                default: return null;
            }
        }

        public EffectParameterCollection Parameters { get; private set; }
        public EffectTechniqueCollection Techniques { get; private set; }
        public EffectTechnique CurrentTechnique { get; set; }

        public Effect Clone(GraphicsDevice device)
        {
            Effect clone = new Effect(device, source);
            clone.Name = Name;
            return clone;
        }

        public void Begin() { Begin(SaveStateMode.None); }

        public void Begin(SaveStateMode saveStateMode)
        {
            if (Begun)
                throw new InvalidOperationException("Begin cannot be called again until End has been called.");
            Begun = true;
            savedState = saveStateMode == SaveStateMode.SaveState ? GraphicsDevice.RenderState.Save() : null;
        }

        public void End()
        {
            if (!Begun)
                throw new InvalidOperationException("End cannot be called before Begin.");
            Begun = false;
            if (savedState != null)
                GraphicsDevice.RenderState.Restore(savedState);
        }
    }

    public sealed class EffectParameterCollection
    {
        private List<EffectParameter> parameters;

        internal EffectParameterCollection(List<EffectParameter> parameters) { this.parameters = parameters; }

        /// <summary>The parameter of that name, or null where the effect declares none.</summary>
        public EffectParameter this[string name] { get { return parameters.FirstOrDefault(p => p.Name == name); } }
    }

    public sealed class EffectParameter
    {
        private string type;
        private bool isArray;
        private object value;

        internal EffectParameter(string name, string type, bool isArray, object defaultValue)
        {
            Name = name;
            this.type = type;
            this.isArray = isArray;
            value = defaultValue;
        }

        public string Name { get; private set; }

        private void Set(object newValue, string pattern)
        {
            if (!Regex.IsMatch(type, "^(" + pattern + ")$") || isArray != (newValue is Array))
                throw new InvalidCastException("The parameter " + Name + " of type " + type + (isArray ? "[]" : "") + " can't take a " + newValue.GetType().Name + ".");
            value = newValue;
        }

        public void SetValue(bool value) { Set(value, "bool"); }
        public void SetValue(float value) { Set(value, "float|half"); }
        public void SetValue(float[] value) { Set(value, "float|half"); }
        public void SetValue(Vector2 value) { Set(value, "float2|half2"); }
        public void SetValue(Vector3 value) { Set(value, "float3|half3"); }
        public void SetValue(Matrix value) { Set(value, "float4x4|matrix"); }
        public void SetValueTranspose(Matrix value) { SetValue(Matrix.Transpose(value)); }

        public void SetValue(Texture value)
        {
            if (!type.StartsWith("texture"))
                throw new InvalidCastException("The parameter " + Name + " of type " + type + " can't take a texture.");
            this.value = value;
        }

        public float GetValueSingle() { return value == null ? 0 : (float)value; }
        public Vector2 GetValueVector2() { return value == null ? Vector2.Zero : (Vector2)value; }
        public Vector3 GetValueVector3() { return value == null ? Vector3.Zero : (Vector3)value; }
        public Matrix GetValueMatrix() { return value == null ? new Matrix() : (Matrix)value; }
        public float[] GetValueSingleArray(int count) { return ((float[])value).Take(count).ToArray(); }
        public Texture2D GetValueTexture2D() { return value as Texture2D; }
        public bool GetValueBoolean() { return value != null && (bool)value; }
    }

    public sealed class EffectTechniqueCollection
    {
        private List<EffectTechnique> techniques;

        internal EffectTechniqueCollection(List<EffectTechnique> techniques) { this.techniques = techniques; }

        public EffectTechnique this[int index] { get { return techniques[index]; } }
    }

    public sealed class EffectTechnique
    {
        internal EffectTechnique(Effect effect, string name, IEnumerable<string> passes)
        {
            Name = name;
            Passes = new EffectPassCollection(passes.Select(p => new EffectPass(effect, p)).ToList());
        }

        public string Name { get; private set; }

        public EffectPassCollection Passes { get; private set; }
    }

    public sealed class EffectPassCollection
    {
        private List<EffectPass> passes;

        internal EffectPassCollection(List<EffectPass> passes) { this.passes = passes; }

        public EffectPass this[int index] { get { return passes[index]; } }

        public int Count { get { return passes.Count; } }
    }

    public sealed class EffectPass
    {
        internal Effect Effect;

        internal EffectPass(Effect effect, string name)
        {
            Effect = effect;
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Only the check on Effect.Begin and the record of this pass as the device's ActivePass
        /// happen here. Unlike XNA, which applies the pass's shaders and render states to the
        /// device, this stub sets no shader or state.
        /// </summary>
        public void Begin()
        {
            if (!Effect.Begun)
                throw new InvalidOperationException("Effect.Begin must be called before EffectPass.Begin.");
            Effect.GraphicsDevice.ActivePass = this;
        }

        public void End() { Effect.GraphicsDevice.ActivePass = null; }
    }

    public class BasicEffect : Effect
    {
        private const string Source = @"
float4x4 World;
float4x4 View;
float4x4 Projection;
float3 DiffuseColor = { 1, 1, 1 };
bool LightingEnabled;
bool TextureEnabled;
texture Texture;
technique BasicEffect { pass Pass0 { } }";

        /// <summary>
        /// The effectPool argument is ignored in this stub, unlike XNA, which uses it to share
        /// parameters between effects.
        /// </summary>
        public BasicEffect(GraphicsDevice device, EffectPool effectPool) : base(device, Source)
        {
            Name = "BasicEffect";
        }

        public Matrix World { get { return Parameters["World"].GetValueMatrix(); } set { Parameters["World"].SetValue(value); } }
        public Matrix View { get { return Parameters["View"].GetValueMatrix(); } set { Parameters["View"].SetValue(value); } }
        public Matrix Projection { get { return Parameters["Projection"].GetValueMatrix(); } set { Parameters["Projection"].SetValue(value); } }
        public Vector3 DiffuseColor { get { return Parameters["DiffuseColor"].GetValueVector3(); } set { Parameters["DiffuseColor"].SetValue(value); } }
        public bool TextureEnabled { get { return Parameters["TextureEnabled"].GetValueBoolean(); } set { Parameters["TextureEnabled"].SetValue(value); } }
        public Texture2D Texture { get { return Parameters["Texture"].GetValueTexture2D(); } set { Parameters["Texture"].SetValue(value); } }

        /// <summary>
        /// Only the LightingEnabled flag is set in this stub, unlike XNA, which also sets up a
        /// default ambient colour and three directional lights with their directions and colours.
        /// </summary>
        public void EnableDefaultLighting() { Parameters["LightingEnabled"].SetValue(true); }
    }
}
