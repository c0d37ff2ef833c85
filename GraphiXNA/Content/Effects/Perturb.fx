// Offsets each pixel by the Noise texture, scaled by NoiseScale.
float NoiseScale = 1;
texture Noise;
sampler NoiseSampler = sampler_state { Texture = <Noise>; AddressU = Wrap; AddressV = Wrap; };
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float2 offset = (tex2D(NoiseSampler, uv).rg - 0.5) * 0.05 * NoiseScale;
    return tex2D(TextureSampler, uv + offset);
}

technique Perturb
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
