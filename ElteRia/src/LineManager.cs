/*
 * Batches coloured line segments as vertex pairs and draws them all in one LineList call through
 * the line shader, which is given view × projection. AddLines appends one segment. Render draws
 * every stored segment and then empties the list, unless ClearLinesAfterRender is false, in which
 * case the lines stay and are drawn again every frame.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace ElteRia
{
    /// <summary>
    /// Collects coloured lines and renders them as one line list.
    /// </summary>
    public class LineManager
    {
        GraphicsDevice graphicsDevice;
        Effect effect;
        VertexDeclaration vertexDeclaration;
        /// <summary>
        /// Each consecutive pair of vertices is one segment, and AddLines always adds two, so the
        /// count stays even.
        /// </summary>
        List<VertexPositionColor> vertices = new List<VertexPositionColor>();

        bool clearLinesAfterRender = true;
        public bool ClearLinesAfterRender
        {
            get { return clearLinesAfterRender; }
            set { clearLinesAfterRender = value; }
        }

        public LineManager(GraphicsDevice graphicsDevice, ContentManager content)
        {
            this.graphicsDevice = graphicsDevice;
            effect = content.Load<Effect>(@"Shaders\Line\line");
            vertexDeclaration = new VertexDeclaration(graphicsDevice, VertexPositionColor.VertexElements);
        }

        public void AddLines(Vector3 start, Vector3 end, Color color)
        {
            vertices.Add(new VertexPositionColor(start, color));
            vertices.Add(new VertexPositionColor(end, color));
        }

        public void Render(Matrix view, Matrix projection)
        {
            // With no lines, returns before touching the effect or device state.
            if (vertices.Count == 0)
                return;

            effect.Parameters["ViewProjection"].SetValue(view * projection);
            graphicsDevice.VertexDeclaration = vertexDeclaration;
            effect.Begin();
            effect.CurrentTechnique.Passes[0].Begin();
            // The primitive count is the vertex count halved. For example, three AddLines calls
            // give 6 vertices and 3 lines.
            graphicsDevice.DrawUserPrimitives(PrimitiveType.LineList, vertices.ToArray(), 0, vertices.Count / 2);
            effect.CurrentTechnique.Passes[0].End();
            effect.End();

            if (clearLinesAfterRender)
                vertices.Clear();
        }
    }
}
