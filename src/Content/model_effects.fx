// Colored vertices with one directional light and an ambient term (ModelViewer's Draw sets the parameters).
float4x4 xView;
float4x4 xProjection;
float4x4 xWorld;
float3 xLightDirection;
float xAmbient;
bool xEnableLighting;
bool xAllowBottomView;

struct VertexToPixel
{
    float4 Position : POSITION;
    float4 Color : COLOR0;
    float LightingFactor : TEXCOORD0;
};

VertexToPixel ColoredVS(float4 inPos : POSITION, float3 inNormal : NORMAL, float4 inColor : COLOR)
{
    VertexToPixel output = (VertexToPixel)0;
    float4x4 preViewProjection = mul(xView, xProjection);
    float4x4 preWorldViewProjection = mul(xWorld, preViewProjection);
    output.Position = mul(inPos, preWorldViewProjection);
    output.Color = inColor;

    float3 normal = normalize(mul(normalize(inNormal), (float3x3)xWorld));
    output.LightingFactor = 1;
    if (xEnableLighting)
    {
        float facing = dot(normal, -xLightDirection);
        output.LightingFactor = xAllowBottomView ? abs(facing) : saturate(facing);
    }
    return output;
}

float4 ColoredPS(VertexToPixel PSIn) : COLOR0
{
    float4 color = PSIn.Color;
    color.rgb *= saturate(PSIn.LightingFactor + xAmbient);
    return color;
}

float4 NoShadingPS(VertexToPixel PSIn) : COLOR0
{
    return PSIn.Color;
}

technique Colored
{
    pass Pass0
    {
        VertexShader = compile vs_2_0 ColoredVS();
        PixelShader = compile ps_2_0 ColoredPS();
    }
}

technique ColoredNoShading
{
    pass Pass0
    {
        VertexShader = compile vs_2_0 ColoredVS();
        PixelShader = compile ps_2_0 NoShadingPS();
    }
}
