using System.Windows;
using System.Windows.Input;

namespace Infragistics
{
    /// <summary>
    /// A mouse tool of a control. The owner hands it the mouse input: on a press it starts a tool whose
    /// CanStart is true, then passes moves and the button release to the started tool until it stops.
    /// </summary>
    public abstract class Tool
    {
        private readonly FrameworkElement _owner;

        protected Tool(FrameworkElement owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// The latest mouse input, in the owner's coordinates.
        /// </summary>
        public ToolInput LastInput { get; private set; }

        /// <summary>
        /// True from Start until Stop.
        /// </summary>
        public bool IsActive { get; private set; }

        public abstract bool CanStart();

        /// <summary>
        /// Captures the mouse so moves and the release reach the owner while the tool runs.
        /// </summary>
        public virtual void Start()
        {
            this.IsActive = true;
            _owner.CaptureMouse();
        }

        public virtual void Stop()
        {
            this.IsActive = false;
            _owner.ReleaseMouseCapture();
        }

        public virtual void MouseMove()
        {
        }

        public virtual void MouseLeftButtonUp()
        {
        }

        /// <summary>
        /// Ends this tool; the owner sees it is no longer active.
        /// </summary>
        protected void StopTool()
        {
            this.Stop();
        }

        internal void SetInput(MouseEventArgs e)
        {
            this.LastInput = new ToolInput(e.GetPosition(_owner));
        }
    }

    /// <summary>
    /// Mouse input handed to a tool.
    /// </summary>
    public class ToolInput
    {
        internal ToolInput(Point docMousePosition)
        {
            this.DocMousePosition = docMousePosition;
        }

        /// <summary>
        /// The mouse position relative to the tool's owner.
        /// </summary>
        public Point DocMousePosition { get; private set; }
    }
}
