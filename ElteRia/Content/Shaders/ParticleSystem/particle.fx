// Point sprite particles: each vertex is one particle, its size in world units (at least one pixel).
float4x4 View;
float4x4 Projection;
float ViewportHeight;
texture Texture;
sampler TextureSampler = sampler_state { Texture = <Texture>; MinFilter = Linear; MagFilter = Linear; };

void VS(inout float4 position : POSITION0, inout float size : PSIZE0, inout float4 color : COLOR0)
{
    position = mul(mul(position, View), Projection);
    size = max(1, size * Projection._m11 * ViewportHeight / 2 / position.w);
}

float4 PS(float4 color : COLOR0, float2 uv : TEXCOORD0) : COLOR0
{
    return tex2D(TextureSampler, uv) * color;
}

technique Particles
{
    pass P0
    {
        VertexShader = compile vs_1_1 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
