/*
 * Builds an inbox by first refreshing the friends lists and then requesting the gift inbox, inside
 * a coroutine exposed as a CloudRequest. The result is either an Inbox or an InboxErrors value.
 */
using System.Collections;
using UnityEngine;

namespace IXBERO.Cloud {

	public class SSPInboxController {
		private IFriendsController _friendsController;
		private GiftController _giftController;

		public SSPInboxController(IFriendsController friendsController, GiftController giftController) {
			_friendsController = friendsController;
			_giftController = giftController;
		}

		public CloudRequest<Inbox, InboxErrors?> RefreshLists() {
			return new CloudRequest<Inbox, InboxErrors?>(CoRefreshLists());
		}

		private IEnumerator CoRefreshLists() {
			CloudRequest<FriendErrors?> refreshTask = _friendsController.RefreshLists();
			yield return refreshTask;
            if (refreshTask.Error != null) {
                Debug.LogError("Error refreshing friends list: " + refreshTask.Error);
            }
            // The inbox is requested even when the friends refresh reported an error.
            CloudRequest<System.Collections.Generic.IList<IGift>, GiftErrors?> giftInboxTask = _giftController.Inbox ();
			yield return giftInboxTask;
            if (giftInboxTask.Error != null) {
                Debug.LogError("Error retrieving gifts inbox: " + giftInboxTask.Error);
            }

			// If either step failed, the error cases are checked in this order: a no-internet
			// error from either step gives NoInternet, a PlayernamesNotLoggedIn error from the
			// inbox step gives the matching inbox error, and GeneralError is yielded last.
			if (refreshTask.Error != null || giftInboxTask.Error != null) {
	            if (refreshTask.Error == FriendErrors.NoInternet || giftInboxTask.Error == GiftErrors.NoInternet) {
	            	yield return new YieldError<InboxErrors?> (InboxErrors.NoInternet);
	            }
	            if (giftInboxTask.Error == GiftErrors.PlayernamesNotLoggedIn) {
	            	yield return new YieldError<InboxErrors?>(InboxErrors.PlayernamesNotLoggedIn);
	            }
				
	            yield return new YieldError<InboxErrors?> (InboxErrors.GeneralError);
	        }

			// When both steps succeed, the inbox step's gift list is wrapped as the result.
			yield return new YieldResult<Inbox>(new Inbox (giftInboxTask.Result));
		}
	}
}
