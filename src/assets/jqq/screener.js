// Builds the questionnaire form from the questions that assets/jqq/questions.js defined: for
// question i, radio buttons named "i" whose values are the answer's index.
(function () {
  var box = document.getElementById("questionnaire");
  var tk = box.getAttribute("data-tk");

  var form = document.createElement("form");
  form.method = "post";
  form.action = "clients/resp";
  var hidden = document.createElement("input");
  hidden.type = "hidden";
  hidden.name = "tk";
  hidden.value = tk;
  form.appendChild(hidden);

  questions.forEach(function (question, i) {
    var p = document.createElement("p");
    p.appendChild(document.createTextNode((i + 1) + ". " + question.text));
    question.answers.forEach(function (answer, a) {
      var label = document.createElement("label");
      var radio = document.createElement("input");
      radio.type = "radio";
      radio.name = String(i);
      radio.value = String(a);
      label.appendChild(document.createElement("br"));
      label.appendChild(radio);
      label.appendChild(document.createTextNode(" " + answer));
      p.appendChild(label);
    });
    form.appendChild(p);
  });

  var submit = document.createElement("input");
  submit.type = "submit";
  submit.value = box.getAttribute("data-submit");
  form.appendChild(submit);
  box.appendChild(form);

  fetch("screen_time?tk=" + tk).then(function (r) { return r.text(); }).then(function (text) {
    document.getElementById("screen-time").textContent = text;
  });
})();
