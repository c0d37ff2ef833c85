// A sphere around the camera showing a cube texture, looked up by direction.
float4x4 ViewMatrix;
float4x4 ProjectionMatrix;
texture SkyboxTexture;
samplerCUBE SkyboxSampler = sampler_state { Texture = <SkyboxTexture>; MinFilter = Linear; MagFilter = Linear; };

void VS(inout float4 position : POSITION0, out float3 direction : TEXCOORD0)
{
    direction = position.xyz;
    float4x4 view = ViewMatrix;
    view._m30_m31_m32 = 0;
    position = mul(mul(position, view), ProjectionMatrix);
}

float4 PS(float3 direction : TEXCOORD0) : COLOR0
{
    return texCUBE(SkyboxSampler, direction);
}

technique SkySphere
{
    pass P0
    {
        CullMode = None;
        ZWriteEnable = false;
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
