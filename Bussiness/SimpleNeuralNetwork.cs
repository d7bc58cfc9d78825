using System;
using System.Collections.Generic;

namespace Bussiness
{
    public class SimpleNeuralNetwork
    {
        private List<NeuralLayer> layers = new List<NeuralLayer>();

        public int GetLayerCount()
        {
            return layers.Count;
        }
        public void AddLayer(NeuralLayer layer)
        {
            layers.Add(layer);
        }
        
        
        public NeuralLayer GetNeuralLayer(int layerIndex)
        {
            return layers[layerIndex];
        }

        /// <summary>
        /// With no layers, the same inputs array comes back.
        /// </summary>
        public double[] Predict(double[] inputs)
        {
            double[] currentInput = inputs;
            foreach (var layer in layers)
            {
                currentInput = layer.Forward(currentInput);
            }
            return currentInput;
        }

        public void Train(double[] inputs, double[] targets, double learningRate)
        {
            // Forward pass to get the output
            double[] outputs = Predict(inputs);

            // Backward pass to calculate errors and adjust weights and biases
            NeuralLayer outputLayer = layers[layers.Count - 1];
            double[] outputErrors = new double[outputLayer.NeuronCount];

            // Calculate the output errors (difference between target and output)
            for (int i = 0; i < outputLayer.NeuronCount; i++)
            {
                // Sign is output minus target and reads the Outputs left by the Predict call
                // above, so that call must run first. Output 0.8 with target 1.0 gives -0.2.
                outputErrors[i] = outputLayer.Outputs[i] - targets[i];
            }

            // Backpropagate the error through layers and update weights
            for (int i = layers.Count - 1; i >= 0; i--)
            {
                // Each layer's return value becomes the error handed to the layer before it, so
                // layers go last to first.
                outputErrors = layers[i].Backward(outputErrors, learningRate);
            }
        }

        public double CalculateError(double[] outputs, double[] targets)
        {
            // Use Mean Squared Error
            double error = 0;
            for (int i = 0; i < outputs.Length; i++)
            {
                error += Math.Pow(outputs[i] - targets[i], 2);
            }
            // Outputs {1,3} against targets {0,1} give (1+4)/2 = 2.5. Empty outputs give NaN.
            return error / outputs.Length;
        }
    }
}
