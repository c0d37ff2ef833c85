// Adds a saturated glow of the bright parts (over GloomThreshold) to the base image.
float GloomIntensity = 1;
float BaseIntensity = 1;
float GloomSaturation = 1;
float BaseSaturation = 1;
float GloomThreshold = 0.25;
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 AdjustSaturation(float4 color, float saturation)
{
    float grey = dot(color.rgb, float3(0.3, 0.59, 0.11));
    return lerp(grey, color, saturation);
}

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float4 base = tex2D(TextureSampler, uv);
    float4 gloom = saturate((base - GloomThreshold) / (1 - GloomThreshold));
    gloom = AdjustSaturation(gloom, GloomSaturation) * GloomIntensity;
    base = AdjustSaturation(base, BaseSaturation) * BaseIntensity;
    base *= (1 - saturate(gloom));
    return base + gloom;
}

technique Gloom
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
