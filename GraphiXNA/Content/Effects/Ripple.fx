// Ripples the image in rings around Center.
float2 Center = { 0.5, 0.5 };
float RippleSize = 50;
float Intensity = 0.01;
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float2 delta = uv - Center;
    float distance = length(delta);
    return tex2D(TextureSampler, uv + normalize(delta) * sin(distance * RippleSize) * Intensity);
}

technique Ripple
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
