/*
 * A UI mesh effect that colors vertices with a gradient between BottomColor and TopColor, shifted
 * by Offset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Custom/Gradient", 14)]
	public class GradientColor : BaseMeshEffect
	{
		[SerializeField]
		[Range(-1.5f, 1.5f)]
		public float Offset = 0f;
		[SerializeField]
		public Color32 TopColor = Color.white;
		[SerializeField]
		public Color32 BottomColor = Color.black;

		protected GradientColor()
		{
		}

		private void ModifyVertices(VertexHelper vh){
			UIVertex vertex = new UIVertex();
			float uiElementHeight = 0;

			int index = 0;
			for (int i = 0; i < vh.currentVertCount; i++) {
				vh.PopulateUIVertex (ref vertex, i);

				// In each group of four vertices, the first two get weight 1 (TopColor) and the
				// last two get 0. Offset is added to the weight and Color32.Lerp clamps the
				// result, so an Offset of 0.5 turns the weight-0 vertices into an even mix.
				if(index == 0 || index == 1){
					uiElementHeight = 1;
				}else{
					uiElementHeight = 0;
				}
				if((++index)>=4){
					index=0;
				}

				vertex.color = Color32.Lerp (BottomColor, TopColor, uiElementHeight+Offset);

				vh.SetUIVertex (vertex, i);
			}
		}

		public override void ModifyMesh (VertexHelper vh){
			if (!IsActive ()==true) {
				return;
			}

			ModifyVertices (vh);
		}
	}
}
