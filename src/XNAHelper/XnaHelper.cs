/*
 * Static geometry and colour helpers for meshes made of VertexPositionColorNormal vertices and
 * triangle index lists. Vertex normals are built by adding each triangle's cross-product normal to
 * its three vertices and then normalizing the sums, and the list overload can extend existing
 * normals with newly appended triangles. Other methods find the centre of a mesh's axis-aligned
 * bounds and cast rays against a plane, a single triangle or a whole indexed mesh, keeping the
 * nearest hit. A value in a numeric range is mapped to a colour by interpolating between
 * neighbouring entries of a palette array. The static palette arrays are the only shared data, and
 * the normal methods rewrite the vertex data they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace XNAHelper
{
    /// <summary>
    /// Holds only static members, so it is never instantiated for its own state; normal calculation
    /// writes into the caller's vertex data, and every other method returns a new value.
    /// </summary>
    public class XnaHelper
    {

        /// <summary>
        /// Расчёт нормалей для массива вершин
        /// </summary>
        /// <param name="vertices">Массив вершин</param>
        /// <param name="indices">Массив индексов</param>
        public static void CalculateNormals(VertexPositionColorNormal[] vertices, int[] indices)
        {
            // Normals are zeroed first because the triangle loop adds into them with +=, so any
            // old normal would otherwise be mixed into the new sum.
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].Normal = new Vector3(0, 0, 0);

            // Integer division drops any trailing one or two indices that do not form a whole
            // triangle; for example, 8 indices give 2 triangles.
            for (int i = 0; i < indices.Length / 3; i++)
            {
                // Each triangle is three consecutive entries in the index array, so triangle i
                // uses positions 3i, 3i+1 and 3i+2.
                int index1 = indices[i * 3];
                int index2 = indices[i * 3 + 1];
                int index3 = indices[i * 3 + 2];

                // Both edge vectors start at the first vertex, so swapping any two indices of a
                // triangle flips the sign of its normal; the winding order of the index data
                // therefore decides which way the normals face.
                Vector3 side1 = vertices[index1].Position - vertices[index3].Position;
                Vector3 side2 = vertices[index1].Position - vertices[index2].Position;
                // The cross product is left unnormalized here, so its length is twice the
                // triangle's area and larger triangles pull a shared vertex normal further toward
                // their own direction.
                Vector3 normal = Vector3.Cross(side1, side2);

                // A vertex shared by several triangles ends up holding the sum of all their
                // normals.
                vertices[index1].Normal += normal;
                vertices[index2].Normal += normal;
                vertices[index3].Normal += normal;
            }

            // Array elements are variables, so Normalize can change the stored struct in place; a
            // vertex that no triangle references still holds a zero vector when it reaches
            // Normalize.
            for (int i = 0; i < vertices.Length; i++)
                vertices[i].Normal.Normalize();
        }

        /// <summary>
        /// Пересчет нормалей для списка вершин и индексов
        /// </summary>
        /// <param name="vertices">Список вершин</param>
        /// <param name="indices">Список индексов</param>
        public static void CalculateNormals(List<VertexPositionColorNormal> vertices, List<int> indices, int startFrom = 0)
        {
            // A negative startFrom counts back from the end of the index list; with 30 indices, -6
            // becomes 24, so only the last two triangles (indices 24 to 29) are processed.
            if (startFrom < 0)
                startFrom = indices.Count + startFrom;

            // Collects each vertex touched by the processed triangles once, so the final pass
            // renormalizes only those vertices, even when many triangles share one vertex.
            HashSet<int> affectedVertices = new HashSet<int>();

            // Для каждого треугольника в модели
            for (int i = startFrom / 3; i < indices.Count / 3; i++)
            {
                // startFrom is divided by 3 with truncation, so a start of 7 begins at triangle 2
                // (indices 6 to 8) rather than in the middle of a triangle.
                int index1 = indices[i * 3];
                int index2 = indices[i * 3 + 1];
                int index3 = indices[i * 3 + 2];

                affectedVertices.Add(index1);
                affectedVertices.Add(index2);
                affectedVertices.Add(index3);

                // The List indexer returns a copy of the struct, so the vertices are copied into
                // locals, changed there and written back below; changing vertices[index1].Normal
                // directly would not compile.
                VertexPositionColorNormal v1 = vertices[index1];
                VertexPositionColorNormal v2 = vertices[index2];
                VertexPositionColorNormal v3 = vertices[index3];

                // Рассчитываем его нормаль
                Vector3 side1 = v1.Position - v3.Position;
                // The edges start at the first vertex as in the array overload, so the index order
                // of each triangle decides the normal's direction.
                Vector3 side2 = v1.Position - v2.Position;
                // The face normal comes from the cross product of the two edges that share the
                // first vertex.
                Vector3 normal = Vector3.Cross(side1, side2);
                // Unlike the array overload, each face normal is normalized before it is added, so
                // every triangle counts equally no matter its area.
                normal.Normalize();

                // И добавляем её к нормалям его вершин
                v1.Normal += normal;
                // Existing normals are not cleared here, so a vertex touched by new triangles
                // keeps its earlier (already unit) normal as one more term in the sum before it is
                // renormalized.
                v2.Normal += normal;
                v3.Normal += normal;

                // Writing the changed copies back is what stores the new normals in the list.
                vertices[index1] = v1;
                vertices[index2] = v2;
                vertices[index3] = v3;
            }

            
            // Теперь у каждой вершины записана сумма нормалей связанных с ней треугольников
            // Чтобы получить вектор нормали, переводим её в единичную (делим на её длину)
            foreach (int index in affectedVertices)
            {
                // The copy, normalize and write-back steps are needed because the List indexer
                // returns a copy; normalizing only the local copy would leave the stored vertex
                // unchanged.
                VertexPositionColorNormal vertex = vertices[index];
                vertex.Normal.Normalize();
                vertices[index] = vertex;
            }
        }

        /// <summary>
        /// Вычисление центра ограничивающего параллелепипеда
        /// </summary>
        /// <param name="vertices">Массив вершин</param>
        /// <param name="constraits">Результат ограничивающего параллелепипеда</param>
        /// <returns>Центр ограничивающего параллелепипеда</returns>
        public static Vector3 ComputeZeroPoint(VertexPositionColorNormal[] vertices, out Dictionary<string, float> constraits)
        {
            // Находим максимальные и минимальные размеры модели по осям
            float minX = float.MaxValue;
            // float.MinValue is the most negative float, not the smallest positive one, so any
            // real coordinate replaces it on the first comparison.
            float maxX = float.MinValue;

            // The min and max values start at opposite extremes, so the first vertex sets both
            // bounds on every axis.
            float minY = float.MaxValue;
            float maxY = float.MinValue;

            float minZ = float.MaxValue;
            float maxZ = float.MinValue;

            // A single pass updates all six bounds; for X values -2, 1 and 4 it ends with minX -2
            // and maxX 4.
            for (int i = 0; i < vertices.Length; i++)
            {
                if (vertices[i].Position.X > maxX) maxX = vertices[i].Position.X;
                if (vertices[i].Position.X < minX) minX = vertices[i].Position.X;
                if (vertices[i].Position.Y > maxY) maxY = vertices[i].Position.Y;
                if (vertices[i].Position.Y < minY) minY = vertices[i].Position.Y;
                if (vertices[i].Position.Z > maxZ) maxZ = vertices[i].Position.Z;
                if (vertices[i].Position.Z < minZ) minZ = vertices[i].Position.Z;
            }

            // A new dictionary is created on each call, so the caller owns it; with an empty
            // vertex array its min entries stay float.MaxValue and its max entries stay
            // float.MinValue.
            constraits = new Dictionary<string, float>();

            // The keys are case-sensitive strings, and callers must read them back with exactly
            // these names.
            constraits.Add("minX", minX);
            constraits.Add("minY", minY);
            constraits.Add("minZ", minZ);
            constraits.Add("maxX", maxX);
            constraits.Add("maxY", maxY);
            constraits.Add("maxZ", maxZ);

            // Исходя из них находим центр модели
            return new Vector3((maxX + minX) / 2.0f, (maxY + minY) / 2.0f, (maxZ + minZ) / 2.0f);
        }



        /// <summary>
        /// Вычисление центра ограничивающего параллелепипеда
        /// </summary>
        /// <param name="vertices">Список вершин</param>
        /// <returns>Центр ограничивающего параллелепипеда</returns>
        public static Vector3 ComputeZeroPoint(List<VertexPositionColorNormal> vertices)
        {
            // Находим максимальные и минимальные размеры модели по осям
            float minX = float.MaxValue;
            // float.MinValue is the most negative float, so any real coordinate is larger than it
            // on the first comparison.
            float maxX = float.MinValue;

            float minY = float.MaxValue;
            float maxY = float.MinValue;

            float minZ = float.MaxValue;
            float maxZ = float.MinValue;

            // The bounds are found the same way as in the array overload; only the output
            // dictionary is left out.
            for (int i = 0; i < vertices.Count; i++)
            {
                // For X values -2, 1 and 4 the loop ends with minX -2 and maxX 4, which gives a
                // centre X of 1.
                if (vertices[i].Position.X > maxX) maxX = vertices[i].Position.X;
                if (vertices[i].Position.X < minX) minX = vertices[i].Position.X;
                if (vertices[i].Position.Y > maxY) maxY = vertices[i].Position.Y;
                if (vertices[i].Position.Y < minY) minY = vertices[i].Position.Y;
                if (vertices[i].Position.Z > maxZ) maxZ = vertices[i].Position.Z;
                if (vertices[i].Position.Z < minZ) minZ = vertices[i].Position.Z;
            }

            // Исходя из них находим центр модели
            return new Vector3((maxX + minX) / 2.0f, (maxY + minY) / 2.0f, (maxZ + minZ) / 2.0f);
        }

        /// <summary>
        /// Точка пресечения луча и плоскости
        /// </summary>
        /// <param name="ray">Луч, исходящий из камеры</param>
        /// <param name="plane">Плоскость, с которой происходит пересечение</param>
        /// <returns>Точку пересечения, если она существует. Если нет, то возвращается null</returns>
        public static Vector3? RayPlaneIntersection(Ray ray, Plane plane)
        {
            // Ray.Intersects returns a nullable distance along the ray, and null is passed
            // straight through to the caller as no intersection.
            float? intersection = ray.Intersects(plane);
            if (intersection != null)
                return ray.Position + ray.Direction * (float)intersection;
            else
                return null;
        }

        /// <summary>
        /// Ray/triangle test using edge vectors and barycentric parameters u and v. It returns the
        /// ray parameter t of the hit, measured in multiples of ray.Direction, or null. No winding
        /// check is made, so triangles are hit from either side. For example, triangle
        /// (0,0,0),(1,0,0),(0,1,0) with a ray from (0.25,0.25,1) along (0,0,-1) gives determinant
        /// 1, u 0.25, v 0.25 and distance 1.
        /// </summary>
        public static float? RayTriangleIntersection(ref Ray ray, Vector3 vertex1, Vector3 vertex2, Vector3 vertex3)
        {
            // Find vectors for two edges sharing vertex/point 0
            Vector3 edge1; Vector3.Subtract(ref vertex2, ref vertex1, out edge1);
            // Both edges start at vertex1, so u is the weight along edge1 and v the weight along
            // edge2, both measured from vertex1.
            Vector3 edge2; Vector3.Subtract(ref vertex3, ref vertex1, out edge2);

            // Begin calculating determinant - also used to calculate U parameter
            Vector3 pvec; Vector3.Cross(ref ray.Direction, ref edge2, out pvec);

            // if determinant is near zero, ray lies in plane of triangle
            float determinant; Vector3.Dot(ref edge1, ref pvec, out determinant);
            // float.Epsilon is the smallest positive float, so this rejects only a determinant of
            // exactly zero or a subnormal one; rays that are almost parallel to the triangle go on
            // with a very large inverse.
            if ((determinant > -float.Epsilon) && (determinant < float.Epsilon)) 
                return null;

            // The determinant is inverted once so that u, v and the distance can each be scaled by
            // multiplying; its sign may be negative, which handles triangles seen from behind.
            float inverseDeterminant = 1f / determinant;

            // Calculate distance from V1 to ray origin
            Vector3 rayStartOffset; Vector3.Subtract(ref ray.Position, ref vertex1, out rayStartOffset);

            // Calculate U parameter and test bounds
            float u; Vector3.Dot(ref rayStartOffset, ref pvec, out u);
            // u outside 0..1 means the hit point on the triangle's plane lies beyond the edge
            // opposite vertex2, so the test exits before v is computed.
            u *= inverseDeterminant;
            // In the example u comes out as 0.25, so the test continues.
            if ((u < 0f) || (u > 1f))
                return null;

            // Prepare to test V parameter
            Vector3 qvec; Vector3.Cross(ref rayStartOffset, ref edge1, out qvec);

            // Calculate V parameter and test bounds
            float v; Vector3.Dot(ref ray.Direction, ref qvec, out v);
            // In the example v comes out as 0.25.
            v *= inverseDeterminant;
            // The u + v > 1 check rejects points beyond the edge from vertex2 to vertex3; the
            // example's 0.5 passes.
            if ((v < 0f) || (u + v > 1f))
                return null;

            // Ray intersects triangle, find intersection distance
            float distance; Vector3.Dot(ref edge2, ref qvec, out distance);
            // The distance is scaled by the inverse determinant like u and v, which gives 1 in the
            // example, where the hit point is (0.25,0.25,0).
            distance *= inverseDeterminant;
            // A negative parameter means the triangle lies behind the ray origin; a hit exactly at
            // the origin (0) is still accepted.
            if (distance < 0f)
                return null;

            // The value is a ray parameter, so it equals a world distance only when ray.Direction
            // has length 1.
            return distance;
        }

        /// <summary>
        /// Tests every triangle in the index list against the ray and returns the smallest hit
        /// parameter, or null if no triangle is hit; an empty index list also gives null.
        /// </summary>
        public static float? RayVerticesIndicesIntersection(ref Ray ray, ref List<VertexPositionColorNormal> vertices, ref List<int> indices)
        {
            float? nearest = null;
            // The stride of 3 means the index count must be a multiple of 3; otherwise the reads
            // at i + 1 or i + 2 fall outside the list.
            for (int i = 0; i < indices.Count; i+= 3)
            {
                Vector3 v1 = vertices[indices[i]].Position;
                Vector3 v2 = vertices[indices[i + 1]].Position;
                Vector3 v3 = vertices[indices[i + 2]].Position;
                float? dist =  RayTriangleIntersection(ref ray, v1, v2, v3);
                // The nearest == null check comes first so that the first hit is always taken; the
                // strict < keeps the earlier triangle when two hits have equal distance.
                if (dist != null && (nearest == null || dist < nearest))
                {
                    nearest = dist;
                }
            }

            // The triangle that produced the hit is not returned, only its distance along the ray.
            return nearest;
        }

        #region Цвета
        /// <summary>
        /// Цветовая гамма ИК-термографа
        /// </summary>
        public static readonly Color[] THERMO_SCALE = {
            new Color(0, 17, 24), new Color(0, 17, 24), new Color(0, 17, 24), 
            new Color(0, 17, 24), new Color(0, 16, 29), new Color(0, 14, 36), 
            new Color(0, 14, 36), new Color(0, 13, 41), new Color(0, 13, 41), 
            new Color(0, 12, 47), new Color(0, 12, 47), new Color(0, 11, 54), 
            new Color(0, 9, 59), new Color(0, 9, 59), new Color(0, 8, 64), 
            new Color(0, 8, 64), new Color(0, 7, 69), new Color(0, 7, 69), 
            new Color(0, 6, 75), new Color(0, 6, 75), new Color(0, 4, 80), 
            new Color(1, 4, 85), new Color(1, 4, 85), new Color(5, 3, 88), 
            new Color(5, 3, 88), new Color(10, 2, 93), new Color(10, 2, 93), 
            new Color(14, 1, 99), new Color(17, 1, 102), new Color(17, 1, 102), 
            new Color(21, 0, 107), new Color(21, 0, 107), new Color(26, 0, 110), 
            new Color(26, 0, 110), new Color(28, 0, 113), new Color(28, 0, 113), 
            new Color(33, 0, 116), new Color(36, 0, 122), new Color(36, 0, 122), 
            new Color(40, 0, 125), new Color(40, 0, 125), new Color(44, 0, 128), 
            new Color(44, 0, 128), new Color(47, 0, 131), new Color(51, 0, 134), 
            new Color(51, 0, 134), new Color(54, 0, 136), new Color(54, 0, 136), 
            new Color(57, 0, 139), new Color(57, 0, 139), new Color(61, 0, 142), 
            new Color(64, 0, 143), new Color(64, 0, 143), new Color(67, 0, 145), 
            new Color(67, 0, 145), new Color(70, 0, 148), new Color(70, 0, 148), 
            new Color(73, 0, 149), new Color(73, 0, 149), new Color(77, 0, 151), 
            new Color(80, 0, 154), new Color(80, 0, 154), new Color(83, 0, 155), 
            new Color(83, 0, 155), new Color(85, 0, 156), new Color(85, 0, 156), 
            new Color(90, 0, 157), new Color(92, 0, 158), new Color(92, 0, 158), 
            new Color(95, 0, 160), new Color(95, 0, 160), new Color(98, 0, 161), 
            new Color(98, 0, 161), new Color(101, 0, 162), new Color(101, 0, 162), 
            new Color(105, 0, 163), new Color(108, 0, 164), new Color(108, 0, 164), 
            new Color(111, 0, 165), new Color(111, 0, 165), new Color(113, 0, 167), 
            new Color(113, 0, 167), new Color(116, 0, 166), new Color(119, 0, 167), 
            new Color(119, 0, 167), new Color(122, 0, 168), new Color(122, 0, 168), 
            new Color(124, 0, 167), new Color(124, 0, 167), new Color(127, 0, 168), 
            new Color(127, 0, 168), new Color(130, 0, 168), new Color(133, 0, 167), 
            new Color(133, 0, 167), new Color(135, 0, 168), new Color(135, 0, 168), 
            new Color(138, 0, 167), new Color(138, 0, 167), new Color(139, 1, 166), 
            new Color(142, 1, 167), new Color(142, 1, 167), new Color(145, 2, 166), 
            new Color(145, 2, 166), new Color(148, 3, 166), new Color(148, 3, 166), 
            new Color(150, 4, 165), new Color(150, 4, 165), new Color(153, 4, 164), 
            new Color(154, 6, 163), new Color(154, 6, 163), new Color(157, 7, 162), 
            new Color(157, 7, 162), new Color(160, 7, 161), new Color(160, 7, 161), 
            new Color(161, 9, 160), new Color(164, 10, 160), new Color(164, 10, 160), 
            new Color(167, 10, 159), new Color(167, 10, 159), new Color(168, 12, 158), 
            new Color(168, 12, 158), new Color(170, 13, 157), new Color(170, 13, 157), 
            new Color(173, 14, 154), new Color(174, 15, 153), new Color(174, 15, 153), 
            new Color(177, 16, 152), new Color(177, 16, 152), new Color(178, 18, 152), 
            new Color(178, 18, 152), new Color(181, 19, 149), new Color(182, 20, 148), 
            new Color(182, 20, 148), new Color(185, 21, 147), new Color(185, 21, 147), 
            new Color(186, 23, 144), new Color(186, 23, 144), new Color(189, 24, 143), 
            new Color(189, 24, 143), new Color(190, 26, 140), new Color(193, 27, 140), 
            new Color(193, 27, 140), new Color(194, 28, 137), new Color(194, 28, 137), 
            new Color(197, 29, 136), new Color(197, 29, 136), new Color(198, 31, 133), 
            new Color(199, 33, 132), new Color(199, 33, 132), new Color(202, 34, 129), 
            new Color(202, 34, 129), new Color(203, 35, 128), new Color(203, 35, 128), 
            new Color(203, 36, 124), new Color(203, 36, 124), new Color(206, 37, 121), 
            new Color(207, 39, 121), new Color(207, 39, 121), new Color(208, 41, 118), 
            new Color(208, 41, 118), new Color(211, 42, 115), new Color(211, 42, 115), 
            new Color(212, 43, 114), new Color(213, 45, 111), new Color(213, 45, 111), 
            new Color(214, 47, 108), new Color(214, 47, 108), new Color(216, 49, 107), 
            new Color(216, 49, 107), new Color(218, 50, 105), new Color(218, 50, 105), 
            new Color(219, 52, 102), new Color(221, 54, 99), new Color(221, 54, 99), 
            new Color(222, 56, 98), new Color(222, 56, 98), new Color(223, 57, 95), 
            new Color(223, 57, 95), new Color(224, 59, 92), new Color(225, 61, 91), 
            new Color(225, 61, 91), new Color(226, 63, 89), new Color(226, 63, 89), 
            new Color(228, 65, 86), new Color(228, 65, 86), new Color(229, 67 ,83), 
            new Color(229, 67 ,83), new Color(230, 69, 80), new Color(231, 70, 79), 
            new Color(231, 70, 79), new Color(232, 72, 76), new Color(232, 72, 76), 
            new Color(233, 74, 73), new Color(233, 74, 73), new Color(235, 76, 70), 
            new Color(236, 78, 70), new Color(236, 78, 70), new Color(237, 80, 67), 
            new Color(237, 80, 67), new Color(238, 82, 64), new Color(238, 82, 64), 
            new Color(239, 83, 63), new Color(239, 83, 63), new Color(240, 85, 60), 
            new Color(242, 87, 57), new Color(242, 87, 57), new Color(243, 89, 54), 
            new Color(243, 89, 54), new Color(244, 91, 53), new Color(244, 91, 53), 
            new Color(243, 93, 51), new Color(245, 95, 48), new Color(245, 95, 48), 
            new Color(246, 97, 47), new Color(246, 97, 47), new Color(247, 99, 44), 
            new Color(247, 99, 44), new Color(248, 101, 41), new Color(248, 101, 41), 
            new Color(248, 103, 40), new Color(249, 105, 37), new Color(249, 105, 37), 
            new Color(250, 107, 35), new Color(250, 107, 35), new Color(251, 109, 34), 
            new Color(251, 109, 34), new Color(251, 111, 31), new Color(252, 113, 30), 
            new Color(252, 113, 30), new Color(253, 115, 27), new Color(253, 115, 27), 
            new Color(253, 117, 26), new Color(253, 117, 26), new Color(254, 119, 23), 
            new Color(254, 119, 23), new Color(255, 121, 23), new Color(255, 123, 20), 
            new Color(255, 123, 20), new Color(255, 125, 19), new Color(255, 125, 19), 
            new Color(255, 127, 16), new Color(255, 127, 16), new Color(255, 129, 15), 
            new Color(255, 131, 14), new Color(255, 131, 14), new Color(255, 134, 11), 
            new Color(255, 134, 11), new Color(255, 135, 10), new Color(255, 135, 10), 
            new Color(255, 137, 10), new Color(255, 137, 10), new Color(255, 139, 9), 
            new Color(255, 140, 5), new Color(255, 140, 5), new Color(255, 142, 4), 
            new Color(255, 142, 4), new Color(255, 144, 3), new Color(255, 144, 3), 
            new Color(255, 146, 2), new Color(255, 148, 1), new Color(255, 148, 1), 
            new Color(255, 150, 0), new Color(255, 150, 0), new Color(255, 152, 0), 
            new Color(255, 152, 0), new Color(255, 154, 0), new Color(255, 154, 0), 
            new Color(255, 156, 0), new Color(255, 158, 0), new Color(255, 158, 0), 
            new Color(255, 160, 0), new Color(255, 160, 0), new Color(255, 162, 0), 
            new Color(255, 162, 0), new Color(255, 164, 0), new Color(255, 165, 0), 
            new Color(255, 165, 0), new Color(255, 168, 0), new Color(255, 168, 0), 
            new Color(255, 170, 0), new Color(255, 170, 0), new Color(255, 171, 0), 
            new Color(255, 171, 0), new Color(255, 174, 0), new Color(255, 176, 0), 
            new Color(255, 176, 0), new Color(255, 177, 0), new Color(255, 177, 0), 
            new Color(255, 179, 0), new Color(255, 179, 0), new Color(255, 181, 0), 
            new Color(255, 183, 0), new Color(255, 183, 0), new Color(255, 185, 0), 
            new Color(255, 185, 0), new Color(255, 187, 0), new Color(255, 187, 0), 
            new Color(255, 188, 0), new Color(255, 188, 0), new Color(255, 190, 0), 
            new Color(255, 192, 0), new Color(255, 192, 0), new Color(255, 194, 1), 
            new Color(255, 194, 1), new Color(255, 195, 2), new Color(255, 195, 2), 
            new Color(255, 197, 3), new Color(255, 199, 5), new Color(255, 199, 5), 
            new Color(255, 201, 6), new Color(255, 201, 6), new Color(255, 203, 7), 
            new Color(255, 203, 7), new Color(255, 204, 10), new Color(255, 204, 10), 
            new Color(255, 206, 11), new Color(255, 208, 12), new Color(255, 208, 12), 
            new Color(255, 209, 16), new Color(255, 209, 16), new Color(255, 211, 17), 
            new Color(255, 211, 17), new Color(255, 213, 20), new Color(255, 214, 23), 
            new Color(255, 214, 23), new Color(255, 216, 24), new Color(255, 216, 24), 
            new Color(255, 217, 27), new Color(255, 217, 27), new Color(255, 219, 31), 
            new Color(255, 219, 31), new Color(255, 221, 34), new Color(255, 222, 37), 
            new Color(255, 222, 37), new Color(255, 224, 40), new Color(255, 224, 40), 
            new Color(255, 225, 43), new Color(255, 225, 43), new Color(255, 227, 46), 
            new Color(255, 228, 50), new Color(255, 228, 50), new Color(255, 229, 53), 
            new Color(255, 229, 53), new Color(255, 230, 58), new Color(255, 230, 58), 
            new Color(255, 232, 61), new Color(255, 232, 61), new Color(255, 233, 66), 
            new Color(255, 235, 70), new Color(255, 235, 70), new Color(255, 236, 75), 
            new Color(255, 236, 75), new Color(255, 236, 79), new Color(255, 236, 79), 
            new Color(255, 237, 84), new Color(255, 238, 89), new Color(255, 238, 89), 
            new Color(255, 240, 94), new Color(255, 240, 94), new Color(254, 241, 100), 
            new Color(254, 241, 100), new Color(254, 242, 105), new Color(253, 243, 110), 
            new Color(253, 243, 110), new Color(253, 244, 115), new Color(253, 244, 115), 
            new Color(253, 245, 122), new Color(253, 245, 122), new Color(252, 246, 128), 
            new Color(252, 246, 128), new Color(252, 247, 135), new Color(251, 248, 140), 
            new Color(251, 248, 140), new Color(251, 249, 147), new Color(251, 249, 147), 
            new Color(250, 250, 155), new Color(250, 250, 155), new Color(250, 251, 162), 
            new Color(250, 252, 167), new Color(250, 252, 167), new Color(248, 253, 176), 
            new Color(248, 253, 176), new Color(247, 254, 183), new Color(247, 254, 183), 
            new Color(247, 255, 191), new Color(247, 255, 191), new Color(246, 255, 198), 
            new Color(246, 255, 207), new Color(246, 255, 207), new Color(245, 255, 214), 
            new Color(245, 255, 214), new Color(245, 255, 224), new Color(245, 255, 224), 
            new Color(245, 255, 231), new Color(244, 255, 240), new Color(244, 255, 240),
            new Color(244, 255, 249), new Color(244, 255, 249)
        };

        /// <summary>
        /// Простая ЧБ гамма
        /// </summary>
        public static readonly Color[] GRAY_SCALE = { new Color(0, 0, 0), new Color(255, 255, 255) };

        /// <summary>
        /// Rainbow-спектр
        /// </summary>
        public static readonly Color[] RAINBOW_SCALE = {

        new Color(191, 64, 64), new Color(191, 67, 64), new Color(191, 70, 64), new Color(191, 73, 64), 
        new Color(191, 76, 64), new Color(191, 79, 64), new Color(191, 82, 64), new Color(191, 85, 64), 
        new Color(191, 88, 64), new Color(191, 91, 64), new Color(191, 94, 64), new Color(191, 97, 64), 
        new Color(191, 100, 64), new Color(191, 103, 64), new Color(191, 106, 64), new Color(191, 109, 64), 
        new Color(191, 112, 64), new Color(191, 115, 64), new Color(191, 118, 64), new Color(191, 121, 64), 
        new Color(191, 124, 64), new Color(191, 127, 64), new Color(191, 130, 64), new Color(191, 133, 64), 
        new Color(191, 136, 64), new Color(191, 139, 64), new Color(191, 142, 64), new Color(191, 145, 64), 
        new Color(191, 148, 64), new Color(191, 151, 64), new Color(191, 154, 64), new Color(191, 157, 64), 
        new Color(191, 160, 64), new Color(191, 163, 64), new Color(191, 166, 64), new Color(191, 169, 64),
        new Color(191, 172, 64), new Color(191, 175, 64), new Color(191, 178, 64), new Color(191, 181, 64), 
        new Color(191, 184, 64), new Color(191, 187, 64), new Color(191, 190, 64), new Color(190, 191, 64), 
        new Color(187, 191, 64), new Color(184, 191, 64), new Color(181, 191, 64), new Color(178, 191, 64), 
        new Color(175, 191, 64), new Color(172, 191, 64), new Color(169, 191, 64), new Color(166, 191, 64), 
        new Color(163, 191, 64), new Color(160, 191, 64), new Color(157, 191, 64), new Color(154, 191, 64), 
        new Color(151, 191, 64), new Color(148, 191, 64), new Color(145, 191, 64), new Color(142, 191, 64), 
        new Color(139, 191, 64), new Color(136, 191, 64), new Color(133, 191, 64), new Color(130, 191, 64), 
        new Color(127, 191, 64), new Color(124, 191, 64), new Color(121, 191, 64), new Color(118, 191, 64), 
        new Color(115, 191, 64), new Color(112, 191, 64), new Color(109, 191, 64), new Color(106, 191, 64), 
        new Color(103, 191, 64), new Color(100, 191, 64), new Color(97, 191, 64), new Color(94, 191, 64), 
        new Color(91, 191, 64), new Color(88, 191, 64), new Color(85, 191, 64), new Color(82, 191, 64), 
        new Color(79, 191, 64), new Color(76, 191, 64), new Color(73, 191, 64), new Color(70, 191, 64), 
        new Color(67, 191, 64), new Color(64, 191, 64), new Color(64, 191, 67), new Color(64, 191, 70), 
        new Color(64, 191, 73), new Color(64, 191, 76), new Color(64, 191, 79), new Color(64, 191, 82), 
        new Color(64, 191, 85), new Color(64, 191, 88), new Color(64, 191, 91), new Color(64, 191, 94), 
        new Color(64, 191, 97), new Color(64, 191, 100), new Color(64, 191, 103), new Color(64, 191, 106), 
        new Color(64, 191, 109), new Color(64, 191, 112), new Color(64, 191, 115), new Color(64, 191, 118), 
        new Color(64, 191, 121), new Color(64, 191, 124), new Color(64, 191, 127), new Color(64, 191, 130), 
        new Color(64, 191, 133), new Color(64, 191, 136), new Color(64, 191, 139), new Color(64, 191, 142), 
        new Color(64, 191, 145), new Color(64, 191, 148), new Color(64, 191, 151), new Color(64, 191, 154), 
        new Color(64, 191, 157), new Color(64, 191, 160), new Color(64, 191, 163), new Color(64, 191, 166), 
        new Color(64, 191, 169), new Color(64, 191, 172), new Color(64, 191, 175), new Color(64, 191, 178), 
        new Color(64, 191, 181), new Color(64, 191, 184), new Color(64, 191, 187), new Color(64, 191, 190), 
        new Color(64, 190, 191), new Color(64, 187, 191), new Color(64, 184, 191), new Color(64, 181, 191), 
        new Color(64, 178, 191), new Color(64, 175, 191), new Color(64, 172, 191), new Color(64, 169, 191), 
        new Color(64, 166, 191), new Color(64, 163, 191), new Color(64, 160, 191), new Color(64, 157, 191), 
        new Color(64, 154, 191), new Color(64, 151, 191), new Color(64, 148, 191), new Color(64, 145, 191), 
        new Color(64, 142, 191), new Color(64, 139, 191), new Color(64, 136, 191), new Color(64, 133, 191), 
        new Color(64, 130, 191), new Color(64, 127, 191), new Color(64, 124, 191), new Color(64, 121, 191), 
        new Color(64, 118, 191), new Color(64, 115, 191), new Color(64, 112, 191), new Color(64, 109, 191), 
        new Color(64, 106, 191), new Color(64, 103, 191), new Color(64, 100, 191), new Color(64, 97, 191), 
        new Color(64, 94, 191), new Color(64, 91, 191), new Color(64, 88, 191), new Color(64, 85, 191), 
        new Color(64, 82, 191), new Color(64, 79, 191), new Color(64, 76, 191), new Color(64, 73, 191), 
        new Color(64, 70, 191), new Color(64, 67, 191), new Color(64, 64, 191), new Color(67, 64, 191), 
        new Color(70, 64, 191), new Color(73, 64, 191), new Color(76, 64, 191), new Color(79, 64, 191), 
        new Color(82, 64, 191), new Color(85, 64, 191), new Color(88, 64, 191), new Color(91, 64, 191), 
        new Color(94, 64, 191), new Color(97, 64, 191), new Color(100, 64, 191), new Color(103, 64, 191), 
        new Color(106, 64, 191), new Color(109, 64, 191), new Color(112, 64, 191), new Color(115, 64, 191), 
        new Color(118, 64, 191), new Color(121, 64, 191), new Color(124, 64, 191), new Color(127, 64, 191), 
        new Color(130, 64, 191), new Color(133, 64, 191), new Color(136, 64, 191), new Color(139, 64, 191), 
        new Color(142, 64, 191), new Color(145, 64, 191), new Color(148, 64, 191), new Color(151, 64, 191), 
        new Color(154, 64, 191), new Color(157, 64, 191), new Color(160, 64, 191), new Color(163, 64, 191), 
        new Color(166, 64, 191), new Color(169, 64, 191), new Color(172, 64, 191), new Color(175, 64, 191), 
        new Color(178, 64, 191), new Color(181, 64, 191), new Color(184, 64, 191), new Color(187, 64, 191), 
        new Color(190, 64, 191), new Color(191, 64, 190), new Color(191, 64, 187), new Color(191, 64, 184),
        new Color(191, 64, 181), new Color(191, 64, 178), new Color(191, 64, 175), new Color(191, 64, 172), 
        new Color(191, 64, 169), new Color(191, 64, 166), new Color(191, 64, 163), new Color(191, 64, 160), 
        new Color(191, 64, 157), new Color(191, 64, 154), new Color(191, 64, 151), new Color(191, 64, 148), 
        new Color(191, 64, 145), new Color(191, 64, 142), new Color(191, 64, 139), new Color(191, 64, 136), 
        new Color(191, 64, 133), new Color(191, 64, 130), new Color(191, 64, 127), new Color(191, 64, 124), 
        new Color(191, 64, 121), new Color(191, 64, 118), new Color(191, 64, 115), new Color(191, 64, 112), 
        new Color(191, 64, 109), new Color(191, 64, 106), new Color(191, 64, 103), new Color(191, 64, 100), 
        new Color(191, 64, 97), new Color(191, 64, 94), new Color(191, 64, 91), new Color(191, 64, 88), 
        new Color(191, 64, 85), new Color(191, 64, 82), new Color(191, 64, 79), new Color(191, 64, 76), 
        new Color(191, 64, 73), new Color(191, 64, 70), new Color(191, 64, 67)
        };

        #endregion

        /// <summary>
        /// Lerp вещественных
        /// </summary>
        /// <param name="val1">Значение 1</param>
        /// <param name="val2">Значение 2</param>
        /// <param name="amount">Между 1 и 2</param>
        /// <returns>Lerp</returns>
        public static double Lerp(double val1, double val2, double amount)
        {
            // amount is not clamped; amount 0 returns val1 and amount 1 returns val2 exactly,
            // while amount 2 with values 0 and 10 gives 20.
            return (1 - amount) * val1 + amount * val2;
        }

        /// <summary>
        /// Float Lerp
        /// </summary>
        /// <param name="val1">Значение 1</param>
        /// <param name="val2">Значение 2</param>
        /// <param name="amount">Между 1 и 2</param>
        /// <returns>Lerp</returns>
        public static float Lerp(float val1, float val2, float amount) 
        {
            // This float overload gives the same results as the double version and also allows
            // amount outside 0..1.
            return (1 - amount) * val1 + amount * val2;
        }

        /// <summary>
        /// Поиск цвета в массиве цветов с равными промежутками
        /// </summary>
        /// <param name="value">Значение, для которого нужно найти цвет</param>
        /// <param name="scale">Массив цветов</param>
        /// <param name="minValue">Нижняя граница значений</param>
        /// <param name="maxValue">Верхняя граница значений</param>
        /// <returns>Цвет для заданного значения</returns>
        public static Color GetColorByValue(double value, Color[] scale, double minValue, double maxValue)
        {
            // Values at or below the range return the first colour and values at or above it
            // return the last, so when minValue equals maxValue every value returns early and the
            // division below is never reached.
            if (value <= minValue)
                return scale[0];

            // This early return also keeps position below scale.Length - 1 in the code that
            // follows, so the index position + 1 stays inside the array.
            if (value >= maxValue)
                return scale[scale.Length - 1];

            // The value is mapped onto the palette's index range; with GRAY_SCALE (2 entries) and
            // range 0..1, a value of 0.25 gives position 0.25.
            float position = (float)((value - minValue) / (maxValue - minValue)) * (scale.Length - 1);
            // The cast truncates, so position 0.25 selects entry 0 as the lower neighbour and
            // entry 1 as the upper one.
            Color color1 = scale[(int)position];
            Color color2 = scale[(int)(position + 1)];
            // The fractional part is the blend weight, here 0.25, so the result lies a quarter of
            // the way from black toward white, about 64 per channel.
            float amount = position - (int)position;

            // Color.Lerp blends each channel separately, so neighbouring palette entries that are
            // equal give the same colour across their whole interval.
            return Color.Lerp(color1, color2, amount);
        }

        /// <summary>
        /// Tolerance constant available to callers; RayTriangleIntersection compares against
        /// float.Epsilon rather than this value.
        /// </summary>
        public const float EPSILON = 0.00001f;
    }
}
