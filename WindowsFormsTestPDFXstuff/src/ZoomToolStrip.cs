/*
 * A ToolStrip drawn with the professional renderer, except that the renderer's border override
 * paints nothing.
 */
using System.Windows.Forms;

namespace WindowsFormsTestPDFXstuff
{
  public class ZoomToolStrip : ToolStrip
  {
    public ZoomToolStrip()
    {
      RenderMode = ToolStripRenderMode.Professional;
      Renderer = new ZoomToolStripProfessionalRenderer(new ProfessionalColorTable());
    }
  }

  public class ZoomToolStripProfessionalRenderer : ToolStripProfessionalRenderer
  {
    public ZoomToolStripProfessionalRenderer(ProfessionalColorTable colorTable):base(colorTable)
    {
      
    }
    /// <summary>
    /// Because this override is empty, the base border drawing never runs and the strip shows no
    /// outline.
    /// </summary>
    protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
    {
    }
  }
}
