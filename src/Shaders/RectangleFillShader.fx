// Fills a rectangle with one colour.
float4 FillColour = float4(1, 1, 1, 1);

float4 FillPS() : COLOR0
{
    return FillColour;
}

technique BlockTechnique
{
    pass P0 { PixelShader = compile ps_2_0 FillPS(); }
}
