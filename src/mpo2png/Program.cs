using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace mpo2png {
	class Program {
		static void Main(string[] args) {
			//get args
			string input = "";
			string output = "";
			
			//one argument passed
			if (args.Length == 1) {
				input = args[0];

				//generate output file name
				string basePath = Path.Combine(Path.GetDirectoryName(input), Path.GetFileNameWithoutExtension(input));
				output = basePath + ".png";

			} else if (args.Length == 2) {
				input = args[0];
				output = args[1];
			}
			else {
				Console.WriteLine("Usage: mpo2png infile.mpo");
				Console.WriteLine("       mpo2png infile.mpo outfile.png");
				return;
			}
			
			byte[] bytes = File.ReadAllBytes(input);
			
			//find the start marker for the second part
			int pos = 0;
			// Starting at 4 skips the first image's own FF D8 marker at offset 0, and stopping 4
			// short keeps t+3 inside the array. If no marker is found, pos stays 0, out1 is empty
			// and loading ____a.jpg fails.
			for (int t = 4; t < bytes.Length - 4; t++) {
				//search for second marker, no need to search the end
				if (bytes[t] == 0xFF && bytes[t+1] == 0xD8
					&& bytes[t + 2] == 0xFF && bytes[t + 3] == 0xE1) {
					
					pos = t;
					break;
				}
			}
			
			//split the file
			byte[] out1 = new byte[pos];
			byte[] out2 = new byte[bytes.Length - pos];
			
			Array.Copy(bytes, out1, pos);
			Array.Copy(bytes, pos, out2, 0, bytes.Length - pos);
			
			// Both halves are written to the current working directory.
			File.WriteAllBytes("____a.jpg", out1);
			File.WriteAllBytes("____b.jpg", out2);
			
			Bitmap image1 = new Bitmap("____a.jpg");
			Bitmap image2 = new Bitmap("____b.jpg");
			
			// Sized from the left image only, so the right image must be at least as large or
			// GetPixel throws.
			Bitmap output_image = new Bitmap(image1.Width, image1.Height);

			//combine the images into 1 red-cyan blended image
			for (int y = 0; y < image1.Height; y++) {
				for (int x = 0; x < image1.Width; x++) {
					Color left = image1.GetPixel(x, y);
					Color right = image2.GetPixel(x, y);

					//get the individual color components
					byte red = left.R;
					byte green = right.G;
					byte blue = right.B;
					
					Color pixel = Color.FromArgb(red, green, blue);
					
					output_image.SetPixel(x, y, pixel);
				}
			}

			output_image.Save(output, ImageFormat.Png);
		}

		
	}
}
