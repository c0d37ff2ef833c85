// Blurs with twelve samples on a Poisson disc of DiscRadius pixels.
float2 ScreenSize;
float DiscRadius = 0.5;
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

static const float2 Taps[12] =
{
    { -0.326, -0.406 }, { -0.840, -0.074 }, { -0.696, 0.457 }, { -0.203, 0.621 },
    { 0.962, -0.195 }, { 0.473, -0.480 }, { 0.519, 0.767 }, { 0.185, -0.893 },
    { 0.507, 0.064 }, { 0.896, 0.412 }, { -0.322, -0.933 }, { -0.792, -0.598 }
};

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float4 sum = tex2D(TextureSampler, uv);
    for (int i = 0; i < 12; i++)
        sum += tex2D(TextureSampler, uv + Taps[i] * DiscRadius * 10 / ScreenSize);
    return sum / 13;
}

technique GrowablePoissonDisc
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
