// Shimmers the image where Mask is bright, with Noise scrolled by Time; BiasY scales the offset.
float BiasY = 0.1;
float Time = 0;
texture Mask;
texture Noise;
sampler MaskSampler = sampler_state { Texture = <Mask>; };
sampler NoiseSampler = sampler_state { Texture = <Noise>; AddressU = Wrap; AddressV = Wrap; };
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float2 noise = tex2D(NoiseSampler, uv + float2(0, Time * 0.1)).rg - 0.5;
    float mask = tex2D(MaskSampler, uv).r;
    return tex2D(TextureSampler, uv + noise * mask * float2(0.01, BiasY * 0.1));
}

technique HeatHaze
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
