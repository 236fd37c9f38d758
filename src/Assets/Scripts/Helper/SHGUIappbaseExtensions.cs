namespace Assets.Scripts.Helper
{
    public static class SHGUIappbaseExtensions
    {
        /// <summary>
        /// Draws only the app's window (frame, label and instruction) at the app's place, for apps that draw
        /// their content themselves instead of calling the base Redraw.
        /// </summary>
        public static void RedrawAppGui(this SHGUIappbase app, int offx, int offy)
        {
            if (app.hidden)
                return;
            foreach (SHGUIview view in new[] { app.APPFRAME, app.APPLABEL, app.APPINSTRUCTION })
            {
                if (app.children.Contains(view))
                    view.Redraw(offx + app.x, offy + app.y);
            }
        }
    }
}
