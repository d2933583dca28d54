/*
 * Base presenter for one part of an item detail view. Subclasses override the virtual checks to
 * decide whether they apply to an item. UpdateVisibility stores the item and its preview items for
 * later use. Bind is an empty hook for subclasses to fill.
 */
using System.Collections.Generic;
using Model.Behaviour.Colorables;
using UnityEngine;
using UnityEngine.UI.Extensions.ColorPicker;
using Infrastructure.ReactiveBindings.UI;

namespace Systems
{
    public class DetailItemSubView : Presenter
    {
	    protected Main.Galmeno.Application.Model.Behaviour.Item item;

	    protected List<Main.Galmeno.Application.Model.Behaviour.Item> previewItems = new List<Main.Galmeno.Application.Model.Behaviour.Item>();

	    /// <summary>
	    /// Returns true when the item's object or one of its active children carries a T component.
	    /// </summary>
	    public virtual bool CheckVisibility<T>(Main.Galmeno.Application.Model.Behaviour.Item _item) where T : MonoBehaviour
	    {
		    if (!_item.GetComponentInChildren<T>())
		    {
			    return false;
		    }
		    return true;
	    }

	    public virtual bool NeedsColorPicker(Main.Galmeno.Application.Model.Behaviour.Item item,
		    ColorPickerControl colorPickerControl)
	    {
		    if (item.GetComponentInChildren<Colorable>() != null) // every MonoBehaviour that can be colored should extend the Colorable component
		    {
			    return true;
		    }
		    return false;
	    }

	    public virtual void UpdateVisibility(Main.Galmeno.Application.Model.Behaviour.Item _item,
		    List<Main.Galmeno.Application.Model.Behaviour.Item> previewItems)
	    {
		    // Both fields are overwritten on each call, and the list is kept by reference, so
		    // later changes the caller makes to it show up here.
		    item = _item;
		    this.previewItems = previewItems;
	    }

	    public virtual void Bind()
	    {

	    }
    }
}
