/*
 * An ArrayList of WSSObject items with removal by name or guid.
 */
namespace WSSConnector {
	using System.Collections;

    public class WSSObjectCollection : ArrayList {
		public WSSObjectCollection( int nSz ) : base(nSz) {}

		public void RemoveObj( string name ) {
			int count = this.Count;
			for( int i = 0; i < count; i++ ) {
				// Removes only the first match; with none, the list stays unchanged.
				if (((WSSObject)this[i]).name == name || ((WSSObject)this[i]).guid == name) {
					this.RemoveAt(i);
					return;
				}
			}
		}
	}   
}
