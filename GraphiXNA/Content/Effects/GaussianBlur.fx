// A separable Gaussian blur: fifteen Weights, centre first, then each pair of taps one pixel further out.
float2 ScreenSize;
float Weights[15];
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 Blur(float2 uv, float2 step)
{
    float4 sum = tex2D(TextureSampler, uv) * Weights[0];
    for (int i = 1; i < 15; i += 2)
    {
        float2 offset = step * (i + 1) / 2;
        sum += tex2D(TextureSampler, uv + offset) * Weights[i];
        sum += tex2D(TextureSampler, uv - offset) * Weights[i + 1];
    }
    return sum;
}

float4 HorizontalPS(float2 uv : TEXCOORD0) : COLOR0 { return Blur(uv, float2(1.0 / ScreenSize.x, 0)); }

float4 VerticalPS(float2 uv : TEXCOORD0) : COLOR0 { return Blur(uv, float2(0, 1.0 / ScreenSize.y)); }

technique Horizontal
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 HorizontalPS();
    }
}

technique Vertical
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 VerticalPS();
    }
}
