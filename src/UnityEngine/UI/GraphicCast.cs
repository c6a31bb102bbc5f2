/*
 * A Graphic whose vertex list is emptied after building, so it draws nothing.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class GraphicCast : Graphic
	{
		protected override void OnFillVBO (List<UIVertex> vbo)
		{
			base.OnFillVBO (vbo);

			vbo.Clear();
		}
	}
}
