/*
 * Wraps the gift list returned by a gift inbox request.
 */
using System.Collections.Generic;

namespace IXBERO.Cloud {

	public class Inbox {
		public Inbox(IList<IGift> newGifts) {
			gifts = newGifts;
		}

		public IList<IGift> gifts {
			get;
			private set;
		}
	}
}
