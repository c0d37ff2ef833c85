// Point sprite particles: each vertex is one particle of a size in world units, turned by its rotation.
float4x4 ViewProjection;
float ViewportScale;
texture Texture;
sampler TextureSampler = sampler_state { Texture = <Texture>; MinFilter = Linear; MagFilter = Linear; AddressU = Clamp; AddressV = Clamp; };

struct VertexOutput
{
    float4 Position : POSITION0;
    float Size : PSIZE0;
    float4 Color : COLOR0;
    float4 Rotation : COLOR1;
};

VertexOutput VS(float4 position : POSITION0, float size : PSIZE0, float4 color : COLOR0, float rotation : TEXCOORD0)
{
    VertexOutput output;
    output.Position = mul(position, ViewProjection);
    output.Size = size * ViewportScale / output.Position.w;
    output.Color = color;
    float c = cos(rotation);
    float s = sin(rotation);
    output.Rotation = float4(c, -s, s, c) * 0.5 + 0.5;
    return output;
}

float4 PS(float4 color : COLOR0, float4 rotation : COLOR1, float2 uv : TEXCOORD0) : COLOR0
{
    rotation = rotation * 2 - 1;
    uv = mul(uv - 0.5, float2x2(rotation)) + 0.5;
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
