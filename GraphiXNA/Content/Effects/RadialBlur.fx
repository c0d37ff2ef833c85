// Blurs along the rays from Center: ten samples from BlurStart, spread by Amount.
float Amount = -0.1;
float BlurStart = 1;
float2 Center = { 0.5, 0.5 };
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float2 delta = uv - Center;
    float4 sum = 0;
    for (int i = 0; i < 10; i++)
        sum += tex2D(TextureSampler, Center + delta * (BlurStart + Amount * i / 9.0));
    return sum / 10;
}

technique RadialBlur
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
