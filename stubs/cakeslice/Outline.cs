// Stand-in for the cakeslice Outline effect: it holds the outline colour and draws nothing.
using UnityEngine;

namespace cakeslice
{
	public class Outline : MonoBehaviour
	{
		public int color;
	}
}
