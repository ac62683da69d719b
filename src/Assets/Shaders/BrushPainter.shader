// Paints the brush into the mask: black where it cleans, weaker as the tool gets dirtier
Shader "Unlit/BrushPainter"
{
    SubShader
    {
        Cull Off ZWrite Off ZTest Always
        Blend SrcAlpha OneMinusSrcAlpha

        Pass
        {
            CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment frag
            #include "UnityCG.cginc"

            sampler2D _BrushTex;
            float4 _DrawPosition;
            float _DrawRadius, _DrawAngleX, _DrawAngleY, _ToolDirtiness;

            fixed4 frag (v2f_img i) : SV_Target
            {
                // The brush turned along the tool's wide axis (_DrawAngleY, _DrawAngleX), _DrawRadius around _DrawPosition
                float2 offset = (i.uv - _DrawPosition.xy) / _DrawRadius;
                float2 brushUV = float2(dot(offset, float2(_DrawAngleY, _DrawAngleX)), dot(offset, float2(-_DrawAngleX, _DrawAngleY))) * 0.5 + 0.5;
                clip(0.5 - abs(brushUV - 0.5));
                return fixed4(0, 0, 0, tex2D(_BrushTex, brushUV).r * (1 - _ToolDirtiness));
            }
            ENDCG
        }
    }
}
