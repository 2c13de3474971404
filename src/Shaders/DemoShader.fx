// C-scan colouring: each texel of the data texture holds a measurement; its value, scaled by
// MaxValue (optionally on a log scale), picks a colour from the gradient texture.
texture ZENRITIXTexture;
texture GradientTexture;
texture CMAPTexture;
float MaxValue = 255;
int UseLog = 0;
int SingleColourOnly = 0;
float4 FillColour = float4(1, 1, 1, 1);

sampler DataSampler = sampler_state { Texture = <ZENRITIXTexture>; MinFilter = Point; MagFilter = Point; };
sampler GradientSampler = sampler_state { Texture = <GradientTexture>; MinFilter = Linear; MagFilter = Linear; AddressU = Clamp; };

float4 ColourPS(float2 uv : TEXCOORD0) : COLOR0
{
    if (SingleColourOnly != 0)
        return FillColour;
    float value = tex2D(DataSampler, uv).r * 255.0 / MaxValue;
    if (UseLog != 0)
        value = log(1 + value * 9) / log(10);
    return tex2D(GradientSampler, float2(saturate(value), 0.5));
}

technique BlockTechnique
{
    pass P0 { PixelShader = compile ps_2_0 ColourPS(); }
}
