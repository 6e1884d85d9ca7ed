/*
 * Keeps a queue that never holds more than FixCapacity items by dropping the oldest on each
 * Enqueue, and round-trips the queue through XML. WriteXml and ReadXml go through
 * FixCapacityQueueForSerialization, which carries the capacity and the items in queue order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace RentaZo
{
	namespace Common
	{
		public class FixCapacityQueue<T> : Queue<T>, IXmlSerializable
		{
			private int fixCapacity;

			public FixCapacityQueue()
			{
			}

			public FixCapacityQueue(int fixCapacity)
			{
				this.fixCapacity = fixCapacity;
			}

			/// <summary>
			/// FixCapacity must be positive before the first Enqueue: at 0, the loop calls Dequeue
			/// on an empty queue, which Queue&lt;T&gt; answers with InvalidOperationException.
			/// </summary>
			public new void Enqueue(T item)
			{
				// Oldest items are dropped until there is room, so the count stays at the limit rather than
				// growing past it, even after the limit is lowered.
				while (this.Count >= fixCapacity)
				{
					this.Dequeue();
				}
                base.Enqueue(item);
			}

			public int FixCapacity
			{
				set { fixCapacity = value; }
				get { return fixCapacity; }
			}

			/// <summary>
			/// Rebuilds the queue without any element equal to item, re-adding the rest through
			/// Enqueue in their original order so the capacity rule still applies.
			/// </summary>
			public new void Remove(T item)
			{
				if(Contains(item))
				{
					T [] items = ToArray();
					Clear();
					foreach (T element in items)
					{
						if (!element.Equals(item))
						{
							Enqueue(element);
						}
					}
				}
			}

            public XmlSchema GetSchema()
            {
                return null;
            }

            public void WriteXml(XmlWriter writer)
            {
                FixCapacityQueueForSerialization<T> serializable = new FixCapacityQueueForSerialization<T>(this);
                
				XmlSerializer ser = new XmlSerializer(typeof(FixCapacityQueueForSerialization<T>));
                ser.Serialize(writer, serializable);
            }

            public void ReadXml(XmlReader reader)
            {
                // Steps over the wrapper element of the owning property so the serializer starts
                // at the FixCapacityQueue root.
                reader.ReadStartElement();
                
                XmlSerializer ser = new XmlSerializer(typeof(FixCapacityQueueForSerialization<T>));
                FixCapacityQueueForSerialization<T> serializable = (FixCapacityQueueForSerialization<T>) ser.Deserialize(reader);

                reader.ReadEndElement();
                // The capacity is restored before the items are re-enqueued, so trimming uses the
                // stored limit; for example, capacity 3 with four stored elements keeps the last
                // three.
                fixCapacity = serializable.fixCapacity;
                if (serializable.elements != null)
                {
                    for(int i = 0; i < serializable.elements.Length; i++)
                    {
                        this.Enqueue(serializable.elements[i]);
                    }
                }
            }
		}

		[XmlRoot("FixCapacityQueue")]
		public class FixCapacityQueueForSerialization<T>
		{
            [XmlElement("FixCapacity")]
            public int fixCapacity;
            [XmlElement("Element")]
            public T[] elements;

            public FixCapacityQueueForSerialization()
			{
			}

            public FixCapacityQueueForSerialization(FixCapacityQueue<T> queue)
            {
                fixCapacity = queue.FixCapacity;
                elements = queue.ToArray();
            }
        }

	}
}
