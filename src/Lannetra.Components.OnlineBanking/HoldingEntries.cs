using System.Runtime.InteropServices;

namespace Lannetra.Components.OnlineBanking
{
	/// <summary>
	/// Einträge in der Liste der <see cref="HoldingEntry"/>.	
	/// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.None)]
	[ProgId("OnlineBanking.HoldingEntries")]
	[GuidAttribute("2261B49A-2F4F-4D75-BE30-2707695D6655")]
	public class HoldingEntries : BaseObjects, IHoldingEntries
	{
		/// <summary>
		/// Adds the entry.
		/// </summary>
		/// <param name="entry">The entry.</param>
		public void Add(HoldingEntry entry)
		{
			base.Add(entry);
		}
		/// <summary>
		/// Gets the item.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns></returns>
		public new HoldingEntry GetItem(int index)
		{
			// The public BaseObjects.Add accepts any BaseObject, so this cast throws
			// InvalidCastException if the slot holds another type.
			return (HoldingEntry)base.GetItem(index);
		}
	}
}
