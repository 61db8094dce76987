using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using XNAHelper;

namespace OctreeMeshExample
{
    /// <summary>
    /// Builds a mesh from four scanned profile lines, picks it with rays, tracks colours and scalars of a vertex
    /// and removes the last profile line again.
    /// </summary>
    class Program
    {
        static void Main()
        {
            OctreeMesh mesh = new OctreeMesh(2);
            mesh.TrackHistory = OctreeMesh.HistoryTracking.FULL;
            for (int line = 0; line < 4; line++)
            {
                //a profile of five points 1 mm apart along X, the lines 1 mm apart along Y; one point stands 0.5 mm higher
                List<Vector3> profile = new List<Vector3>();
                for (int point = 0; point < 5; point++) profile.Add(new Vector3(point, line, point == 2 && line == 1 ? 0.5f : 0));
                mesh.InsertScannedProfileLine(profile, Color.FloralWhite);
            }
            Console.WriteLine("Mesh: " + mesh.Vertices.Count + " vertices, " + mesh.Indices.Count / 3 + " triangles");

            Ray down = new Ray(new Vector3(2.2f, 1.1f, 10), new Vector3(0, 0, -1));
            Console.WriteLine("Ray down from " + down.Position + " hits at distance " + mesh.Intersects(down));
            Ray beside = new Ray(new Vector3(30, 2.5f, 10), new Vector3(0, 0, -1));
            Console.WriteLine("Ray down from " + beside.Position + " hits: " + mesh.Intersects(beside).HasValue);

            int vertex = 7; //the raised point
            mesh.UpdateVertexColor(vertex, Color.Red);
            mesh.InterpolateVertexColor(vertex, Color.Blue);
            mesh.UpdateVertexScalar(vertex, 20);
            mesh.InterpolateVertexScalar(vertex, 30);
            Console.WriteLine("Vertex " + vertex + " at " + mesh.Vertices[vertex].Position + ": colour " + mesh.Vertices[vertex].Color +
                              " from " + string.Join(", ", mesh.ColorHistory[vertex]) + "; scalar " + mesh.Scalars[vertex] +
                              " from " + string.Join(", ", mesh.ScalarHistory[vertex]));

            mesh.RemoveLastScannedProfileLine();
            Console.WriteLine("Without the last profile line: " + mesh.Vertices.Count + " vertices, " + mesh.Indices.Count / 3 + " triangles");
        }
    }
}
