// Divides the screen into NumberOfPixels cells across, each one colour, with EdgeColor borders EdgeWidth wide.
float NumberOfPixels = 40;
float EdgeWidth = 0;
float3 EdgeColor = { 0, 0, 0 };
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float2 cell = uv * NumberOfPixels;
    float4 color = tex2D(TextureSampler, (floor(cell) + 0.5) / NumberOfPixels);
    float2 inside = frac(cell);
    if (any(inside < EdgeWidth) || any(inside > 1 - EdgeWidth))
        color.rgb = EdgeColor;
    return color;
}

technique Pixelate
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
