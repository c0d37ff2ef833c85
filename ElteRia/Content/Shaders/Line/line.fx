// Coloured lines.
float4x4 ViewProjection;

void VS(inout float4 position : POSITION0, inout float4 color : COLOR0)
{
    position = mul(position, ViewProjection);
}

float4 PS(float4 color : COLOR0) : COLOR0
{
    return color;
}

technique Lines
{
    pass P0
    {
        VertexShader = compile vs_1_1 VS();
        PixelShader = compile ps_1_1 PS();
    }
}
