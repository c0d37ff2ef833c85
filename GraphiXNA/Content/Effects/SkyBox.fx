// Draws the inside of a box with a cube texture, looked up by direction.
float4x4 WorldViewProjection;
texture Environment;
samplerCUBE EnvironmentSampler = sampler_state { Texture = <Environment>; MinFilter = Linear; MagFilter = Linear; };

void VS(inout float4 position : POSITION0, out float3 direction : TEXCOORD0)
{
    direction = position.xyz;
    position = mul(position, WorldViewProjection);
}

float4 PS(float3 direction : TEXCOORD0) : COLOR0
{
    return texCUBE(EnvironmentSampler, direction);
}

technique SkyBox
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
