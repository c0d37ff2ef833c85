// Pulls the image towards Center within Radius, by Amount.
float2 Center = { 0.5, 0.5 };
float Radius = 0.4;
float Amount = 0.7;
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float2 delta = uv - Center;
    float distance = length(delta);
    if (distance < Radius)
    {
        float percent = distance / Radius;
        delta *= lerp(1, percent, Amount * (1 - percent));
    }
    return tex2D(TextureSampler, Center + delta);
}

technique Pinch
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
