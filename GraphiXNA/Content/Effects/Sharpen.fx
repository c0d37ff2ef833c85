// Sharpens by subtracting the neighbours Width away, scaled by Amount.
float Amount = 1;
float Width = 0.001;
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(TextureSampler, uv);
    color -= tex2D(TextureSampler, uv - Width) * Amount;
    color += tex2D(TextureSampler, uv + Width) * Amount;
    return color;
}

technique Sharpen
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
