// Gooch shading: cool where the surface faces away from the light, warm where it faces it, from a
// directional, point or spot light, with or without a colour map.
float4x4 WorldViewProj;
float4x4 World;
float4x4 WorldIT;
float3 CameraPosition;
float3 LightDirection = { 0, -1, 0 };
float3 LightPosition = { 0, 0, 0 };
float LightRange = 100;
float LightSpotInnerCone = 0.39;
float LightSpotOuterCone = 0.78;
texture ColorMap;
sampler ColorSampler = sampler_state { Texture = <ColorMap>; MinFilter = Linear; MagFilter = Linear; MipFilter = Linear; };

static const float3 Cool = { 0, 0, 0.55 };
static const float3 Warm = { 0.3, 0.3, 0 };

struct VertexOutput
{
    float4 Position : POSITION0;
    float2 UV : TEXCOORD0;
    float3 Normal : TEXCOORD1;
    float3 WorldPosition : TEXCOORD2;
};

VertexOutput VS(float4 position : POSITION0, float3 normal : NORMAL0, float2 uv : TEXCOORD0)
{
    VertexOutput output;
    output.Position = mul(position, WorldViewProj);
    output.UV = uv;
    output.Normal = mul(normal, (float3x3)WorldIT);
    output.WorldPosition = mul(position, World).xyz;
    return output;
}

float4 Shade(VertexOutput input, float3 toLight, float attenuation, float3 color)
{
    float intensity = (1 + dot(normalize(input.Normal), toLight)) / 2 * attenuation;
    float3 toEye = normalize(CameraPosition - input.WorldPosition);
    float specular = pow(saturate(dot(reflect(-toLight, normalize(input.Normal)), toEye)), 32) * attenuation;
    return float4(lerp(Cool + color * 0.2, Warm + color * 0.6, intensity) + specular, 1);
}

float4 Directional(VertexOutput input, float3 color)
{
    return Shade(input, -normalize(LightDirection), 1, color);
}

float4 Point(VertexOutput input, float3 color)
{
    float3 toLight = LightPosition - input.WorldPosition;
    return Shade(input, normalize(toLight), saturate(1 - length(toLight) / LightRange), color);
}

float4 Spot(VertexOutput input, float3 color)
{
    float3 toLight = normalize(LightPosition - input.WorldPosition);
    float angle = acos(dot(-toLight, normalize(LightDirection)));
    float cone = saturate((LightSpotOuterCone - angle) / (LightSpotOuterCone - LightSpotInnerCone));
    return Shade(input, toLight, cone * saturate(1 - length(LightPosition - input.WorldPosition) / LightRange), color);
}

float4 DirectionalPS(VertexOutput input) : COLOR0 { return Directional(input, 1); }
float4 DirectionalTexturedPS(VertexOutput input) : COLOR0 { return Directional(input, tex2D(ColorSampler, input.UV).rgb); }
float4 PointPS(VertexOutput input) : COLOR0 { return Point(input, 1); }
float4 PointTexturedPS(VertexOutput input) : COLOR0 { return Point(input, tex2D(ColorSampler, input.UV).rgb); }
float4 SpotPS(VertexOutput input) : COLOR0 { return Spot(input, 1); }
float4 SpotTexturedPS(VertexOutput input) : COLOR0 { return Spot(input, tex2D(ColorSampler, input.UV).rgb); }

technique GoochyDirectional
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 DirectionalPS();
    }
}

technique GoochyDirectionalTextured
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 DirectionalTexturedPS();
    }
}

technique GoochyPoint
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PointPS();
    }
}

technique GoochyPointTextured
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 PointTexturedPS();
    }
}

technique GoochySpot
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 SpotPS();
    }
}

technique GoochySpotTextured
{
    pass P0
    {
        VertexShader = compile vs_2_0 VS();
        PixelShader = compile ps_2_0 SpotTexturedPS();
    }
}
