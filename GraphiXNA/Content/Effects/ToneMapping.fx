// Filmic tone mapping: defog, exposure, vignette, blue shift and gamma.
float Exposure = 0;
float Defog = 0.01;
float Gamma = 0.454545;
float3 FogColor = { 1, 1, 1 };
float VignetteRadius = 1;
float2 VignetteCenter = { 0.5, 0.5 };
float BlueShift = 0.25;
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(TextureSampler, uv);
    color.rgb = max(0, color.rgb - Defog * FogColor);
    color.rgb *= pow(2.0f, Exposure);
    float vignette = 1 - saturate(length(uv - VignetteCenter) / VignetteRadius);
    color.rgb *= vignette;
    float3 night = dot(color.rgb, float3(0.3, 0.59, 0.11)) * float3(1.05, 0.97, 1.27);
    color.rgb = lerp(color.rgb, night, BlueShift);
    color.rgb = pow(color.rgb, Gamma);
    return color;
}

technique ToneMapping
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
