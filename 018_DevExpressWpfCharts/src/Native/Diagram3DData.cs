/*
 * Builds the rendered output of a 3D diagram domain. A lit 3D scene and a 2D overlay are both
 * clipped to the domain viewport and added to the diagram's visual container. Subclasses fill the
 * scene and the overlay through the two abstract hooks. The protected helpers update every series'
 * transform or label models, passing each series its series info and interaction data.
 */
using System.Collections.Generic;

using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace DevExpress.Wpf.Charts.Native {
    public abstract class Diagram3DData : DiagramData {
        protected abstract void Create2DContent(DiagramDomain domain, DrawingVisual visualHolder);
        protected abstract void Create3DContent(Diagram3DDomain domain, Model3DGroup modelHolder);

        protected Diagram3D Diagram { get { return (Diagram3D)base.Diagram; } }

        protected Diagram3DData(Diagram3D diagram) : base (diagram) {
        }

        /// <summary>
        /// Each light is cloned so the scene gets its own copies. The clone is then given the
        /// original's Transform instance instead of the cloned one. Scaling the group by the
        /// domain's width, height and depth stretches light placement along with the domain
        /// extents.
        /// </summary>
        Model3D CreateLighting(Diagram3DDomain domain) {
            Model3DGroup group = new Model3DGroup();
            foreach (Light light in Diagram.ActualLighting) {
                Light lightClone = light.Clone();
                lightClone.Transform = light.Transform; 
                group.Children.Add(lightClone);
            }
            group.Transform = new ScaleTransform3D(domain.Width, domain.Height, domain.Depth);
            return group;
        }

        protected void UpdateTransform(Diagram3DDomain domain) {
            foreach (SeriesData seriesData in SeriesData) 
                seriesData.UpdateTransform(domain, GetSeriesInfo(seriesData), FindSeriesInteractionData(seriesData.Series));
        }

        /// <summary>
        /// Labels that end up transparent are collected in the caller's list rather than returned.
        /// </summary>
        protected void CreateSeriesLabelsModel(DiagramDomain domain, Model3DGroup modelHolder, List<LabelModelContainer> transparentLabelContainers) {
            foreach(SeriesData seriesData in SeriesData)
                seriesData.CreateLabelsModel(domain, modelHolder, transparentLabelContainers, GetSeriesInfo(seriesData), FindSeriesInteractionData(seriesData.Series));
        }

        /// <summary>
        /// Domains that are not Diagram3DDomain produce no output. The 3D visual is added to the
        /// container before the 2D one.
        /// </summary>
        protected override void UpdateGeometry(DiagramDomain domain) {
            Diagram3DDomain domain3D = domain as Diagram3DDomain;
            if(domain3D == null)
                return;
            Viewport3DVisual visual3D = new Viewport3DVisual();
            DrawingVisual visual2D = new DrawingVisual();

            ModelVisual3D ModelVisual3D = new ModelVisual3D();
            Model3DGroup contentModel = new Model3DGroup();
            // ModelTransform is applied only to the content group.
            contentModel.Transform = domain3D.ModelTransform;
            Create3DContent(domain3D, contentModel);

            // Lighting is a sibling of contentModel, not a child, so rotating or scaling the
            // content does not move the lights.
            Model3DGroup rootModel = new Model3DGroup();
            rootModel.Children.Add(CreateLighting(domain3D));
            rootModel.Children.Add(contentModel);
            ModelVisual3D.Content = rootModel;

            visual3D.Camera = domain3D.Camera;
            visual3D.Children.Add(ModelVisual3D);
            visual3D.Viewport = domain3D.Viewport;
            // The 3D and 2D visuals get the same viewport clip, so the overlay and the scene cover
            // the same rectangle.
            visual3D.Clip = new RectangleGeometry(domain3D.Viewport);
            visual2D.Clip = new RectangleGeometry(domain3D.Viewport);

            // The overlay is built after the 3D scene is fully configured. Both use the same
            // domain.
            Create2DContent(domain3D, visual2D);

            Diagram.VisualContainer.AddVisual(visual3D);
            Diagram.VisualContainer.AddVisual(visual2D);
        }
    }
}
