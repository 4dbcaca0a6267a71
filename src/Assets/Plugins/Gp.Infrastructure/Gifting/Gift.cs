/*
 * Holds one gift's id, sender name, type and amount, and converts them to and from a string-keyed
 * dictionary for storage. ToStorage writes the four values under fixed keys. FromStorage reads
 * them back under the same keys, passing empty strings and zero as the defaults. The setters are
 * private, so values change only through the constructor or FromStorage.
 */
using System.Collections.Generic;
using IXBERO.Cloud.Extensions;

namespace IXBERO.Cloud {
	public class Gift: IGift, IXBERO.Storage.IStorable {

		/// <summary>
		/// ToStorage and FromStorage share these keys; renaming one makes previously stored gifts
		/// load with default values.
		/// </summary>
		const string IdKey = "id";
		const string SenderNameKey = "senderName";
		const string TypeKey = "type";
		const string AmountKey = "amount";

		public Gift(string id, string senderName, string type, long amount) {
            GiftId = id;
            SenderName = senderName;
            Type = type;
            Amount = amount;
        }

		public string GiftId {
            get;
            private set;
        }

		public string SenderName {
            get;
            private set;
        }

		public string Type {
            get;
            private set;
        }

		public long Amount {
            get;
            private set;
        }

		public void FromStorage(IDictionary<string, object> dict) {
			GiftId = dict.GetString (IdKey, string.Empty);
			SenderName = dict.GetString (SenderNameKey, string.Empty);
			Type = dict.GetString(TypeKey, string.Empty);
			Amount = dict.GetLong(AmountKey, 0);
		}
		public IDictionary<string, object> ToStorage() {
			return new Dictionary<string, object>() {
				{IdKey, GiftId},
				{SenderNameKey, SenderName},
				{TypeKey, Type},
				{AmountKey, Amount}
			};
		}
	}
}
