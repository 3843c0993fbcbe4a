/*
 * An empty UIMenu subclass; all of its behavior comes from UIMenu.
 */
using UnityEngine;

namespace Cydalor.Core.UI
{
	public class LoadingMenu : UIMenu
	{
	}
}
