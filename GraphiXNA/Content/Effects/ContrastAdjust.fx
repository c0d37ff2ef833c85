// Adds Brightness, then scales the distance from mid grey by Contrast.
float Brightness = 0;
float Contrast = 1;
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(TextureSampler, uv);
    color.rgb = (color.rgb + Brightness - 0.5) * Contrast + 0.5;
    return color;
}

technique ContrastAdjust
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
