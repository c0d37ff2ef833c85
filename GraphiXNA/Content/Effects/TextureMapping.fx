// Draws geometry with one texture.
float4x4 WorldViewProjection;
texture Texture;
sampler TextureSampler = sampler_state { Texture = <Texture>; MinFilter = Linear; MagFilter = Linear; MipFilter = Linear; };

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0)
{
    position = mul(position, WorldViewProjection);
}

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    return tex2D(TextureSampler, uv);
}

technique TextureMapping
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
