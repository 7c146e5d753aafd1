using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dungeon_Dive {
    static class BorrowedTools {
    
        /// <summary>
        /// Returns an axis-aligned box in model space around the mesh's indexed vertices, after
        /// applying the whole parent-bone chain.
        /// </summary>
        public static void CalculateBoundingBox(ModelMesh mm, out BoundingBox bb) {

            bb = new BoundingBox();
            bool firstTime = true;

            Matrix transform = Matrix.Identity;
            ModelBone currentBone = mm.ParentBone;

            // This while loop combines the worldTransform with all the parent bones transforms
            while (currentBone != null) {

                // Each bone's transform is multiplied on the right while walking up to the root,
                // giving the mesh's full absolute transform.
                transform *= currentBone.Transform;
                currentBone = currentBone.Parent;
            }

            foreach (ModelMeshPart meshPart in mm.MeshParts) {
                // For every MeshPart, calculate the bounding box

                int vertCount = meshPart.NumVertices;

                // The scratch buffers are shared static arrays. They only ever grow, with 128
                // spare slots, so meshes of similar size do not reallocate.
                if (vertCount > tempVecs3.Length)
                    tempVecs3 = new Vector3[vertCount + 128];

                int indexCount = meshPart.PrimitiveCount * 3;

                if (indexCount > tempUshorts.Length)
                    tempUshorts = new UInt16[indexCount + 128];


                // Empty parts are skipped. If every part is empty, bb stays a default zero box.
                if (vertCount == 0 || indexCount == 0)
                    continue;

                // Get index and vertex datas from the buffers
                // The part's indices count from its base vertex, so both are read from the part's
                // place in the buffers to the start of the arrays.
                mm.IndexBuffer.GetData<UInt16>(meshPart.StartIndex * sizeof(UInt16), tempUshorts, 0, indexCount);
                mm.VertexBuffer.GetData<Vector3>(meshPart.StreamOffset + meshPart.BaseVertex * meshPart.VertexStride, tempVecs3, 0, vertCount, meshPart.VertexStride);

                // Set boundingbox min/max for initial value to prepare for comparison
                if (firstTime) {
                    // The first vertex that is read seeds both corners, so the box never wrongly
                    // includes the origin.
                    bb.Min = Vector3.Transform(tempVecs3[tempUshorts[0]], transform);
                    bb.Max = bb.Min;

                    firstTime = false;
                }

                // Grow the box to contain every indexed vertex
                for (int i = 0; i != indexCount; i++) {

                    // Indices are read as 16-bit, so this relies on the mesh using a 16-bit index
                    // buffer.
                    UInt16 index = tempUshorts[i];

                    Vector3 vert = Vector3.Transform(tempVecs3[index], transform);

                    // If the vertex is outside of the current box, extend the box
                    Vector3.Max(ref vert, ref bb.Max, out bb.Max);
                    Vector3.Min(ref vert, ref bb.Min, out bb.Min);
                }
            }
        }

        /// <summary>
        /// Both buffers are shared by all callers, so only one call may run at a time.
        /// </summary>
        public static Vector3[] tempVecs3 = new Vector3[512];
        public static UInt16[] tempUshorts = new UInt16[1536];
    }
}
