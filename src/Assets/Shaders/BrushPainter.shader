// Paints the brush into the cleaning mask: black where the brush touches, weaker as the tool gets dirtier
Shader "Unlit/BrushPainter"
{
    SubShader
    {
        Tags { "RenderType" = "Transparent" }
        Cull Off ZWrite Off ZTest Always
        Blend SrcAlpha OneMinusSrcAlpha

        Pass
        {
            CGPROGRAM
            #pragma vertex vert_img
            #pragma fragment frag
            #include "UnityCG.cginc"

            sampler2D _MainTex;
            sampler2D _BrushTex;
            float4 _DrawPosition;
            float _DrawRadius;
            float _DrawAngleX;
            float _DrawAngleY;
            float _ToolDirtiness;

            fixed4 frag (v2f_img i) : SV_Target
            {
                float2 offset = (i.uv - _DrawPosition.xy) / _DrawRadius;
                // Turn the brush along the tool's wide axis: (_DrawAngleY, _DrawAngleX) is its direction in the mask
                float2 brushUV = float2(offset.x * _DrawAngleY + offset.y * _DrawAngleX,
                                        offset.y * _DrawAngleY - offset.x * _DrawAngleX) * 0.5 + 0.5;
                if (any(brushUV < 0) || any(brushUV > 1))
                    discard;

                float strength = tex2D(_BrushTex, brushUV).r * (1 - _ToolDirtiness);
                return fixed4(tex2D(_MainTex, i.uv).rgb, strength);
            }
            ENDCG
        }
    }
}
