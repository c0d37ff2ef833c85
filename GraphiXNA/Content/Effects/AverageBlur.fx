// Averages each pixel with its eight neighbours.
float2 ScreenSize;
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float2 texel = 1.0 / ScreenSize;
    float4 sum = 0;
    for (int x = -1; x <= 1; x++)
        for (int y = -1; y <= 1; y++)
            sum += tex2D(TextureSampler, uv + float2(x, y) * texel);
    return sum / 9;
}

technique AverageBlur
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
