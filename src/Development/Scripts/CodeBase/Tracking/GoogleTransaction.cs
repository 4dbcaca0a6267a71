/*
 * Tracking event for one purchase: order id, product id, the amount in Euros, name and category.
 * Protected setters leave values to the constructor or subclasses; the empty constructor leaves
 * nulls and 0.
 */
namespace LanvoRix.Tracking
{
	public class GoogleTransaction : ITrackingEvent
	{
		public GoogleTransaction(string orderId, string productId, double euros, string name, string category)
		{
			OrderId = orderId;
			ProductId = productId;
			Euros = euros;
			Name = name;
			Category = category;
		}

		public GoogleTransaction() { }

		public string OrderId { get; protected set; }
		public string ProductId { get; protected set; }
		public double Euros { get; protected set; }
		public string Name { get; protected set; }
		public string Category { get; protected set; }
	}
}
