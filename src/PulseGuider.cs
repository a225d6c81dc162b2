using System.Collections.Generic;
using System.Threading;
using ASCOM.Interface;

namespace ASCOM.SimpleGpUsb
{
	/// <summary>
	/// Simple class that operates a Queue per axis to hold all guiding instructions.
	/// </summary>
	class PulseGuider
	{
		/// <summary>
		/// Indices into m_AxisInstructions; each axis has its own queue and executor thread.
		/// </summary>
		private const int AXIS_RA = 0;
		private const int AXIS_DEC = 1;
		
		private readonly bool m_DualAxis;
		
		private Thread m_RightAscensionExecutor;
		private Thread m_DeclinationExecutor;
		
		/// <summary>
		/// Each queue is also the lock object for its own Enqueue, Peek and Dequeue calls.
		/// </summary>
		private readonly Queue<GuidingInstruction>[] m_AxisInstructions = new Queue<GuidingInstruction>[2];
		
		public PulseGuider(bool dualAxis)
		{
			m_DualAxis = dualAxis;
			m_AxisInstructions[AXIS_RA] = new Queue<GuidingInstruction>();
			m_AxisInstructions[AXIS_DEC] = new Queue<GuidingInstruction>();
		}
		
		/// <summary>
		/// Register the next guide command and start guiding if guiding not active on the corresponding axis.
		/// 
		/// If the hand controller moves in dual axis it will register in the corresponding queues,
		/// otherwise only in the right ascension queue.
		/// </summary>
		/// <param name="direction">Pulse guiding settings</param>
		/// <param name="duration">Pulse duration</param>
		public void RegisterInstruction(GuideDirections direction, int duration)
		{
			// Any other direction value is ignored.
			switch (direction) {
				case GuideDirections.guideEast:
				case GuideDirections.guideWest:
					lock (m_AxisInstructions[AXIS_RA]) {
						m_AxisInstructions[AXIS_RA].Enqueue(new GuidingInstruction(direction, duration));
			
						// A thread is started only when the queue was empty, as the running thread keeps
						// its instruction queued until done. Otherwise it picks the new one up from the queue.
						if (m_AxisInstructions[AXIS_RA].Count == 1) {
							m_RightAscensionExecutor = new Thread(new ParameterizedThreadStart(ExecuteGuidingQueue));
							m_RightAscensionExecutor.Start(m_AxisInstructions[AXIS_RA]);
						}
					}

					// if not dual axis then wait until right ascension thread complete
					// otherwise the next instructions would be queue in during the dec time
					if (!m_DualAxis) {
						m_RightAscensionExecutor.Join();
					}
					break;
				case GuideDirections.guideNorth:
				case GuideDirections.guideSouth:
					// ignore dec movements if not dual axis
					if (!m_DualAxis) {
						// In single-axis mode north and south pulses are dropped without effect.
						break;
					}
				
					lock (m_AxisInstructions[AXIS_DEC]) {
						m_AxisInstructions[AXIS_DEC].Enqueue(new GuidingInstruction(direction, duration));
			
						if (m_AxisInstructions[AXIS_DEC].Count == 1) {
							m_DeclinationExecutor = new Thread(new ParameterizedThreadStart(ExecuteGuidingQueue));
							m_DeclinationExecutor.Start(m_AxisInstructions[AXIS_DEC]);
						}
					}
					break;
			}
		}

		/// <summary>
		/// True while either executor thread is still working its queue, so it stays true until
		/// both queues have drained.
		/// </summary>
		public bool IsPulseGuiding {
			get {
				return (
					((m_RightAscensionExecutor != null) && m_RightAscensionExecutor.IsAlive)
					|| ((m_DeclinationExecutor != null) && m_DeclinationExecutor.IsAlive)
				);
			}
		}
		
		/// <summary>
		/// Guiding executor thread function.
		/// 
		/// Executes the queued instructions one after another until the queue is empty.
		/// </summary>
		static void ExecuteGuidingQueue(object instructions)
		{
			// Any argument other than an instruction queue ends the thread without doing anything.
			Queue<GuidingInstruction> instructionQueue = instructions as Queue<GuidingInstruction>;
			if (instructionQueue == null) {
				return;
			}
			
			while (instructionQueue.Count > 0) {
				GuidingInstruction guideInstruction;
	
				lock (instructionQueue) {
					guideInstruction = instructionQueue.Peek();
				}
	
				// Each pulse sets one pin, sleeps for Duration milliseconds and clears the pin.
				// Pulses on one axis therefore run strictly one after another.
				if (guideInstruction.Direction == GuideDirections.guideEast) {
					// GuideEast
					CP210xRuntime.Instance.WriteGPIOPins(CP210xGPIOPins.GPIO_0, (ushort) CP210xGPIOPins.GPIO_0);
					Thread.Sleep(guideInstruction.Duration);

					// Reset output pin
					CP210xRuntime.Instance.WriteGPIOPins(CP210xGPIOPins.GPIO_0, 0x00);				
				}
				if (guideInstruction.Direction == GuideDirections.guideWest) {
					// GuideWest
					CP210xRuntime.Instance.WriteGPIOPins(CP210xGPIOPins.GPIO_3, (ushort) CP210xGPIOPins.GPIO_3);
					Thread.Sleep(guideInstruction.Duration);

					// Reset output pin
					CP210xRuntime.Instance.WriteGPIOPins(CP210xGPIOPins.GPIO_3, 0x00);				
				}
				if (guideInstruction.Direction == GuideDirections.guideNorth) {
					// GuideNorth
					CP210xRuntime.Instance.WriteGPIOPins(CP210xGPIOPins.GPIO_1, (ushort) CP210xGPIOPins.GPIO_1);
					Thread.Sleep(guideInstruction.Duration);

					// Reset output pin
					CP210xRuntime.Instance.WriteGPIOPins(CP210xGPIOPins.GPIO_1, 0x00);				
				}
				if (guideInstruction.Direction == GuideDirections.guideSouth) {
					// GuideSouth
					CP210xRuntime.Instance.WriteGPIOPins(CP210xGPIOPins.GPIO_2, (ushort) CP210xGPIOPins.GPIO_2);
					Thread.Sleep(guideInstruction.Duration);

					// Reset output pin
					CP210xRuntime.Instance.WriteGPIOPins(CP210xGPIOPins.GPIO_2, 0x00);				
				}
	
				// The thread ends under the lock once the queue is empty, so a new instruction starts a new thread.
				lock (instructionQueue) {
					instructionQueue.Dequeue();
					if (instructionQueue.Count == 0) {
						return;
					}
				}
			}
		}
		
		/// <summary>
		/// Internal class to hold the guiding instructions
		/// </summary>
		private class GuidingInstruction
		{
			private readonly GuideDirections m_direction;
			private readonly int m_duration;
	
			public GuidingInstruction(GuideDirections direction, int duration)
			{
				m_direction = direction;
				m_duration = duration;
			}
	
			public GuideDirections Direction {
				get { return m_direction; }
			}
	
			public int Duration {
				get { return m_duration; }
			}
		}
	}
}
