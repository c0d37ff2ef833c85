// Embosses along the diagonal: the difference of two samples Width apart, scaled by Amount.
float Amount = 15;
float Width = 0.0001;
sampler TextureSampler : register(s0);

void VS(inout float4 position : POSITION0, inout float2 uv : TEXCOORD0) { }

float4 PS(float2 uv : TEXCOORD0) : COLOR0
{
    float4 color = 0.5;
    color -= tex2D(TextureSampler, uv - Width) * Amount;
    color += tex2D(TextureSampler, uv + Width) * Amount;
    color.rgb = (color.r + color.g + color.b) / 3;
    color.a = 1;
    return color;
}

technique Embossed
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PS();
    }
}
