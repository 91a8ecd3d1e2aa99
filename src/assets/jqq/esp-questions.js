// Cuestionario en español (esp).
var questions = [
  { text: "Durante el período indicado arriba, ¿con qué frecuencia tomó alcohol?",
    answers: ["Nunca", "Una vez al mes o menos", "Algunas veces al mes", "Una vez por semana o más"] },
  { text: "Durante el período indicado arriba, ¿manejó después de tomar?",
    answers: ["No", "Sí, una vez", "Sí, más de una vez"] },
  { text: "Durante el período indicado arriba, ¿le causó problemas el alcohol con su familia, sus amigos o su trabajo?",
    answers: ["No", "A veces", "A menudo"] },
  { text: "Durante el período indicado arriba, ¿trató de tomar menos?",
    answers: ["No", "Sí"] }
];
